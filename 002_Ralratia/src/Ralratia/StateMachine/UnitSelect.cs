/*
 * Builds the select state, which plays the select animation on Enter and does nothing on Update.
 * The factory returns null for any select type other than Select.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public static class UnitSelectFactory
	{
		public static IState<USType> CreateSelect(Unit unit, params object[] parameters)
		{
			switch (unit.StateTypes.selectType)
			{
			case UnitSelectType.Select:
				return new UnitSelect(unit, parameters);
			default:
				return null;
			}
		}
	}

	public class UnitSelect : IState<USType>
	{
		private Unit _unit;
		
		public UnitSelect(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get { return USType.Select; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_select);
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
}
