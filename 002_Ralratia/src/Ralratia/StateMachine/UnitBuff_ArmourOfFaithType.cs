/*
 * Sole member Buff_ArmourOfFaith equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_ArmourOfFaithType
		{
		Buff_ArmourOfFaith
		}
}
