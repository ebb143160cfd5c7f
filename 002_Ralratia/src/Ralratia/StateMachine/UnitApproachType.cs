/*
 * Three approach variants, numbered 0 to 2 in declared order.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitApproachType
		{
		CharacterApproach,
		PvPApproach,
		MonsterApproach
		}
	}
