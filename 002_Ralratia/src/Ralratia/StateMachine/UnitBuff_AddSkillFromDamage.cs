/*
 * Timed buff that, while active, may chain the skill _ConnectID from its owner each time Invoke is
 * called, by rolling against _Rate. Enter starts the timer, Update calls StopState once
 * CurrentTime reaches _Time, and Exit stops it. A _Time of zero or less creates no timer, so
 * nothing here ends the buff.
 */
using System;
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitBuff_AddSkillFromDamage : IState<USType> {
		
		private Unit _Unit;
		private int _Level;
		private float _Time;
		private int _ConnectID;
		private int _Rate;
		private Timer _Timer;
		
		public UnitBuff_AddSkillFromDamage( Unit unit, params object[] parameters ) {
			_Unit = unit;
			// Each parameter is unboxed to its exact type, so parameters[1] must be a boxed float
			// and the others boxed ints, or the cast throws.
			_Rate = ( int )parameters[0];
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
				return USType.Buff_AddSkillFromDamage;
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


		public void Invoke( Unit target ) {
			// No chaining happens while the owner is readying, casting or running a skill.
			if(_Unit.CurrentState == USType.SkillCasting  || _Unit.CurrentState == USType.SkillReady
			   || _Unit.CurrentState == USType.Skill){
				return;
			}
			if( _ConnectID > 0 ) {
				// The int overload excludes its upper bound, so rate runs 1 to 99; a _Rate of 30
				// fires on 30 of the 99 outcomes.
				int rate = UnityEngine.Random.Range( 1, 100 );
				if( rate <= _Rate ) {
					// Target points at the unit passed in only for the AddSkill call and is then
					// put back, so the chained skill aims at that unit.
					Unit oldTarget = _Unit.Target;
					_Unit.Target = target;
					if( _Unit.ObjectType == UOBJ_Type.Character ) {
						( _Unit as UnitCharacter ).AddSkill( _ConnectID, _Level );
					}
					else if( _Unit.ObjectType == UOBJ_Type.PvP ) {
						( _Unit as UnitPvP ).AddSkill( _ConnectID, _Level );
					}
					else {
						( _Unit as UnitMonster ).AddSkill( _ConnectID, false );
					}
					_Unit.Target = oldTarget;
				}
			}
		}

		
		public void Exit() {
			if( _Time > 0 ) {
				_Timer.Stop();
			}
		}
		
		public void Refresh( params object[] parameters ) {
			// Refresh stops the timer and starts it again from zero with the new time.
			Exit();
			_Rate = ( int )parameters[0];
			_Time = ( float )parameters[1];
			if( _Time > 0 ) {
				if( _Timer == null ) {
					_Timer = new Timer();
					_Timer.Start();
				}
				else {
					_Timer.Restart();
				}
			}
			_Level = ( int )parameters[2];
			_ConnectID = ( int )parameters[3];
			
		}
		#endregion
	}
}
