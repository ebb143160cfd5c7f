/*
 * Timed buff that passes a damage buff on to whatever unit its owner targets. Update compares the
 * owner's current Target with the last one it buffed and calls AddDMGBuff on each new one, so
 * switching targets buffs the next target too.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitBuff_AddTargetDMG : IState<USType> {
		
		private Unit _Unit;
		private float _Time;
		private int _AddValue;
		private Unit _Target;
		private Timer _Timer;
		
		public UnitBuff_AddTargetDMG( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_AddValue = ( int )parameters[0];
			_Time = ( float )parameters[1];

			if( _Time > 0 ) {
				_Timer = new Timer();
			}
		}
		
		#region IState members
		
		public USType StateType {
			get {
				return USType.Buff_AddTargetDMG;
			}
		}
		
		public void Enter() {
			// Cleared so that the first target seen after entering is buffed even if it was buffed
			// before.
			_Target = null;
			if( _Time > 0 ) {
				_Timer.Start();
			}
		}
		
		public void Update() {
			if( _Time > 0 && _Timer.CurrentTime >= _Time ) {
				_Unit.StopState( this );
			}
			else if( _Unit.Target != null && _Target != _Unit.Target ) {
				_Target = _Unit.Target;
				bool bLifeDead = false;
				if( _Unit.ObjectType != _Target.ObjectType ) {
					bLifeDead = true;
				}
				// The full _Time is passed, not the time left, so a target picked late still gets
				// the whole duration.
				_Target.AddDMGBuff( _AddValue, _Time, bLifeDead );
			}
		}
		
		public void Exit() {
			if( _Time > 0 ) {
				_Timer.Stop();
			}
		}
		
		public void Refresh( params object[] parameters ) {
			Exit();
			_AddValue = ( int )parameters[0];
			_Time = ( float )parameters[1];
			
			if( _Time > 0 ) {
				if( _Timer == null ) {
					_Timer = new Timer();
					_Timer.Start();
				} else {
					_Timer.Restart();
				}
			}
		}
		#endregion
	}
}
