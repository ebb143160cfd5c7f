/*
 * Plays a blended hit animation when the unit takes damage. The state stops itself on its first
 * Update, so it lasts a single tick.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de receber dano
	public static class UnitDamageFactory
	{
		/// <summary>
		/// Returns null for any damage type other than Damage.
		/// </summary>
		public static IState<USType> CreateDamage(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.damageType)
			{
			case UnitDamageType.Damage:
				return new UnitDamage(unit, parameters);
			}	
			return null;
		}
	}

	public class UnitDamage : IState<USType>
	{
		private Unit _unit;
		
		public UnitDamage(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get { return USType.Damage;	}
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_damage_blending);
		}
		
		public void Update()
		{
			_unit.StopState(this);
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters)
		{
		}
	}
}
