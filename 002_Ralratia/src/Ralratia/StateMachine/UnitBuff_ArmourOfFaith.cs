/*
 * Timed buff that shows the sub-skill effect _SubSkillNum on its owner while it lasts. Enter turns
 * the effect on through ActiveSubEffect; Update hides it while the game is paused, then turns it
 * on and replays it once play resumes; Exit hides it.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitBuff_ArmourOfFaith : IState<USType> {

		private Unit _Unit;
		private int _SubSkillNum;
		private float _Time;
		private Timer _Timer;

		public UnitBuff_ArmourOfFaith( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_SubSkillNum = ( int )parameters[0];
			_Time = ( float )parameters[1];
			if( _Time > 0 ) {
				_Timer = new Timer();
			}
		}

		public USType StateType {
			get {
				return USType.Buff_ArmourOfFaith;
			}
		}

		public void Enter() {
			_Unit.ActiveSubEffect( _Unit , _SubSkillNum);
			if( _Time > 0 ) {
				_Timer.Start();
			}
		}

		public void Update() {
			if( _Time > 0 && _Timer.CurrentTime >= _Time ) {
				_Unit.StopState( this );
			}
			else {
				// Checking active before each toggle keeps Play from restarting the effect every
				// frame.
				if( GameManager.instance.GamePause ) {
					if( _Unit.SubSkillEffects[_SubSkillNum].active ) {
						_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively( false );
					}
				}
				else {
					if( !_Unit.SubSkillEffects[_SubSkillNum].active ) {
						_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively( true );
						_Unit.SubSkillEffects[_SubSkillNum].GetComponent<Effect>().Play( _Unit, Effect.RefPosType.TargetDamage, true, 1f, false );
					}
				}
			}
		}

		public void Exit() {
			_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively( false );
			if( _Time > 0 ) {
				_Timer.Stop();
			}
		}

		/// <summary>
		/// Refresh does not call Exit, so the effect stays on; only the values and the timer are
		/// reset.
		/// </summary>
		public void Refresh( params object[] parameters ) {
			_SubSkillNum = ( int )parameters[0];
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
	}
}
