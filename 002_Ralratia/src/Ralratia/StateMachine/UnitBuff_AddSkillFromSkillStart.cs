/*
 * Timed buff that chains the skill _ConnectID whenever Invoke is called with a skill number equal
 * to _SkillNum. Enter starts the timer and Update stops the state through StopState once
 * CurrentTime reaches _Time. A _Time of zero or less creates no timer, so nothing here ends it.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitBuff_AddSkillFromSkillStart : IState<USType> {
		
		private Unit _Unit;
		private int _SkillNum;
		private float _Time;
		private int _Level;
		private int _ConnectID;
		private Timer _Timer;
		
		public UnitBuff_AddSkillFromSkillStart( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_SkillNum = ( int )parameters[0];
			_Time = ( float )parameters[1];
			_Level = ( int )parameters[2];
			_ConnectID = ( int )parameters[3];
			
			if( _Time > 0 ) {
				_Timer = new Timer();
			}
		}
		
		#region IState members
		
		public USType StateType {
			get {
				return USType.Buff_AddSkillFromSkillStart;
			}
		}
		
		public void Enter() {
			if( _Time > 0 ) {
				_Timer.Start();
			}
		}
		
		public void Update() {
			if( _Time > 0 && _Timer.CurrentTime >= _Time ) {
				_Unit.StopState( this );
			}
		}

		public void Invoke( Unit target, int skillnum ) {
			// A _ConnectID of 0 still chains; only negative values turn chaining off.
			if( _ConnectID >= 0 && _SkillNum == skillnum ) {
				// The owner's Target points at the given unit only for the AddSkill call, then is
				// put back.
				Unit oldTarget = _Unit.Target;
				_Unit.Target = target;
				if( _Unit.ObjectType == UOBJ_Type.Character ) {
					( _Unit as UnitCharacter ).AddSkill( _ConnectID, _Level );
				}
				else if( _Unit.ObjectType == UOBJ_Type.PvP ) {
					( _Unit as UnitPvP ).AddSkill( _ConnectID, _Level );
				}
				else{
					( _Unit as UnitMonster ).AddSkill( _ConnectID, false );
				}
				_Unit.Target = oldTarget;
			}
		}
				
		public void Exit() {
			if( _Time > 0 ) {
				_Timer.Stop();
			}
		}
		
		public void Refresh( params object[] parameters ) {
			// The timer is stopped and started again from zero with the new time.
			Exit();
			_SkillNum = ( int )parameters[0];
			_Time = ( float )parameters[1];
			_Level = ( int )parameters[2];
			_ConnectID = ( int )parameters[3];
			// With a new _Time of zero or less the timer stays stopped, and the buff no longer
			// expires on its own.
			if( _Time > 0 ) {
				if( _Timer == null ) {
					_Timer = new Timer();
					_Timer.Start();
				}
				else {
					_Timer.Restart();
				}
			}
		}
		#endregion
	}
}
