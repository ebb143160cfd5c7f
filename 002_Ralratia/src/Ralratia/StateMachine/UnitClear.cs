using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de clear, no qual a unidade volta para sua posi巫o inicial.
	public static class UnitClearFactory
	{
		/// <summary>
		/// Returns null for any clear type other than Clear.
		/// </summary>
		public static IState<USType> CreateClear(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.clearType)
			{
			case UnitClearType.Clear:
				return new UnitClear(unit, parameters);
			}	
			return null;
		}
	}
	
	public class UnitClear : IState<USType>
	{
		private Unit _unit;
		
		public UnitClear(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get { return USType.Clear;	}
		}
		
		public void Enter()
		{
			_unit.HealthUI.Enable = false;
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
			_unit.ReleaseTarget();
		}
		
		public void Update()
		{
			// Assigns the move target to itself, presumably so that any logic in the setter runs
			// again.
			_unit.DestMovePos = _unit.DestMovePos;
			if(_unit.Move())
			{
				// Once the unit arrives, its x scale is reset to 1 to undo any facing flip, and it
				// moves on to Select.
				Vector3 scale = _unit.Trans.localScale;
				scale.x = 1;
				_unit.Trans.localScale = scale;
				_unit.StateTransition(USType.Select, Unit.TransitionType.Change);
			}				
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters)
		{
		}
	}
}
