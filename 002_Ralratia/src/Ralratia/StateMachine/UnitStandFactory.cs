/*
 * Builds the stand state, in which a unit plays its stand-up animation and stays until another
 * part of the game changes its state.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public static class UnitStandFactory
	{
		/// <summary>
		/// Builds the stand state; only the Stand type is handled, and other types give null.
		/// </summary>
		public static IState<USType> CreateStand(Unit unit, params object[] parameters)
		{
			UnitStandType standType = unit.StateTypes.standType;

			switch (standType)
			{
				case UnitStandType.Stand:
					{
						return new UnitStand(unit, parameters);
					}
			}

			return null;
		}
	}

	public class UnitStand : IState<USType>
	{
		private Unit _unit = null;

		public UnitStand(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}

		public USType StateType
		{
			get
			{
				return USType.Stand;
			}
		}

		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_standup);
		}

		/// <summary>
		/// Update is empty, so nothing in this class ends the state.
		/// </summary>
		public void Update()
		{
			
		}

		public void Exit()
		{
			
		}

		public void Refresh(params object[] parameters)
		{

		}
	}
}
