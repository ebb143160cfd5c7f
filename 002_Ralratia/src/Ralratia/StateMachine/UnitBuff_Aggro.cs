/*
 * Periodic buff that, for a Character owner whose TargetType is AllEnemy, asks GameManager to add
 * skill aggro by _Percentage once per _Cycle until the timer reaches _Time.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitBuff_Aggro : IState<USType> {
		
		private Unit _Unit;
		private float _Percentage;
		private float _Time;
		private float _Cycle;
		private SkillEffect.TargetType _TargetType;
		private Timer _Timer;
		/// <summary>
		/// Timer value at which the next pulse fires; it starts at 0, so the first Update after
		/// Enter pulses at once.
		/// </summary>
		private float _CycleTime;
		
		public UnitBuff_Aggro( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_Percentage = ( float )parameters[0];
			_Time = ( float )parameters[1];
			_Cycle = ( float )parameters[2];
			_TargetType = ( SkillEffect.TargetType )( int )parameters[3];
			// The timer is always created, so Enter and Refresh can use it even when _Time is zero
			// or less, in which case the buff never expires here.
			_Timer = new Timer();

		}
		
		#region IState members
		
		public USType StateType {
			get {
				return USType.Buff_Aggro;
			}
		}
		
		public void Enter() {
			_Timer.Start();
		}
		
		public void Update() {
			if( _Time > 0 && _Timer.CurrentTime >= _Time ) {
				_Unit.StopState( this );
			}
			else{
				if( _Timer.CurrentTime >= _CycleTime ){
					// Advances one cycle per pulse whatever the target type, so with _Cycle 2
					// pulses come at 0, 2, 4; a _Cycle of 0 pulses on every Update.
					_CycleTime += _Cycle;
					if( _TargetType == SkillEffect.TargetType.AllEnemy ){
						if( _Unit.ObjectType == UOBJ_Type.Character )GameManager.instance.AddSkillAggro(_Unit , _Percentage);
					}
				}
			}
		}
		
		public void Exit() {
		}
		
		public void Refresh( params object[] parameters ) {
			Exit();
			_Percentage = ( float )parameters[0];
			_Time = ( float )parameters[1];
			_Cycle = ( float )parameters[2];
			_TargetType = ( SkillEffect.TargetType )( int )parameters[3];

			// _CycleTime is reset together with the timer, so pulses start again from zero.
			_CycleTime = 0;
			_Timer.Restart();
		}
		#endregion
	}
}
