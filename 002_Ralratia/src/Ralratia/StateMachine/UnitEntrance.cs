/*
 * Drives a unit's entrance. It plays the move animation and waits two seconds, then calls Move
 * each frame. It switches to the Wait state once Move reports arrival.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitEntrance : IState<USType>
	{
		private Unit _unit;
		
		private Timer _timer = new Timer();
		
		public UnitEntrance(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get { return USType.Entrance; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
		}
		
		public void Update()
		{
			// The two-second wait is timed from the first Update, not from Enter.
			if(_timer.IsStarted == false)
				_timer.Start();
			else
			{
				if(_timer.CurrentTime > 2f)	//2초 대기
				{
					if(_unit.Move())
					{
						_unit.StateTransition(USType.Wait, Unit.TransitionType.Change);
					}
				}
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
}
