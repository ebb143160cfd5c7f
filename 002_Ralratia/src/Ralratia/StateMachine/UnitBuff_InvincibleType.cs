/*
 * Sole member Buff_Invincible equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_InvincibleType
		{
		Buff_Invincible
		}
	}
