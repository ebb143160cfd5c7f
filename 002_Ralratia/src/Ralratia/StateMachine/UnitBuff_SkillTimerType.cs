/*
 * Sole member Buff_SkillTimer equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_SkillTimerType
		{
		Buff_SkillTimer,
		}
	}
