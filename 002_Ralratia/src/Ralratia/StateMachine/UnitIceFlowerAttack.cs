/*
 * Delayed area attack: once the timer passes _Time it plays the attack effect and damages every
 * living character within _Range by a share of its MaxHP. It then drains queued skill events and
 * moves the unit to SkillEnd.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitIceFlowerAttack : IState<USType> {
		
		private Unit _Unit;
		private float _Time;
		private float _Range;
		private int _Damage;
		private Timer _Timer;

		public UnitIceFlowerAttack( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_Damage = ( int )parameters[0];
			_Range = ( float )parameters[1];
			_Time = ( float )parameters[2];
			// With _Time zero or less no timer is made and the attack never fires.
			if( _Time > 0 ) {
				_Timer = new Timer();
			}
		}

		public USType StateType {
			get {
				return USType.IceFlowerAttack;
			}
		}
		
		public void Enter() {
			if( _Time > 0 ) {
				_Timer.Start();
			}
		}
	
		public void Update() {
			if( _Time > 0 && _Timer.CurrentTime >= _Time ) {
				SkillEvent tempSkillEvent = _Unit.GetComponent<SkillEvent>();

				tempSkillEvent.Event_Skill_AttackEffect( Effect.RefPosType.TargetPos );

				foreach( UnitCharacter character in GameManager.instance.Characters ) {
					float distance = Vector2.Distance( _Unit.CurPos2D, character.CurPos2D );
					if( distance <= _Range && !character.IsDie() ) {
						// _Damage is a percent, so 20 against MaxHP 1000 hits for 200; dividing by
						// 100f keeps integer division from rounding it to 0.
						float damage = character.MaxHP * (_Damage / 100f);
						character.AddDamage( _Unit, damage, DamageType.Normal );

					}
				}
				
				while( tempSkillEvent.SkillDispatch() == true ) {
				}
				
				_Unit.StateTransition( USType.SkillEnd );
			}
		}
		
		public void Exit() {
			if( _Time > 0 ) {
				_Timer.Stop();
			}
		}
	
		public void Refresh( params object[] parameters ) {

		}
	}
}
