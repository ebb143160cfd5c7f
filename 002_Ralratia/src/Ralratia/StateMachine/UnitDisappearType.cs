/*
 * MonsterDisappear is 0 and EtcDisappear is 1, in declared order.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDisappearType
		{
		MonsterDisappear,
		EtcDisappear
		}
	}
