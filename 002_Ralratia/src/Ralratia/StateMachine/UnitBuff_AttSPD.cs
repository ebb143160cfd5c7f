/*
 * Timed buff that adds _AddValue to its owner's AttTime on Enter and takes the same amount off on
 * Exit, ending itself once the timer reaches _Time.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitBuff_AttSPD : IState<USType> {
		
		private Unit _Unit;
		private float _Time;
		private float _AddValue;
		private Timer _Timer;
		
		public UnitBuff_AttSPD( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_AddValue = (float )parameters[0];
			_Time = ( float )parameters[1];

			if( _Time > 0 ) {
				_Timer = new Timer();
			}
		}
		
		#region IState members
		
		public USType StateType {
			get {
				return USType.Buff_AttSPD;
			}
		}
		
		public void Enter() {
			_Unit.AttTime += _AddValue;
			if( _Time > 0 ) {
				_Timer.Start();
			}
		}
		
		public void Update() {
			if( _Time > 0 && _Timer.CurrentTime >= _Time ) {
				_Unit.StopState( this );
			}
		}
		
		public void Exit() {
			_Unit.AttTime -= _AddValue;
			if( _Time > 0 ) {
				_Timer.Stop();
			}
		}
		
		public void Refresh( params object[] parameters ) {
			// Exit removes the old amount before the new one is added, so refreshes never stack:
			// AttTime 1.0 with 0.2 becomes 1.2, and a refresh to 0.5 gives 1.0 and then 1.5.
			Exit();
			_AddValue = ( float )parameters[0];
			_Time = ( float )parameters[1];
			_Unit.AttTime += _AddValue;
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
