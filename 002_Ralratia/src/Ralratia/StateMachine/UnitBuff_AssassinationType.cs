/*
 * Sole member Buff_Assassination equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_AssassinationType
		{
		Buff_Assassination
		}
	}
