/*
 * Skill state that places the unit at a given point and plays the skill's sub effect. After
 * _delayTime it restores the speed read on Enter and starts the skill animation for SkillNum. It
 * never leaves itself; Exit only hides the sub effect.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitDownAttack : IState<USType> {
		
		private Unit _unit;
		private float _orgSpeed;
		private Vector3 _destPos;
		private float _delayTime;
		private bool _delayOver;
		private int _damage;
		private float _range;
		private Timer _Timer;

	
		
		public UnitDownAttack( Unit unit, params object[] parameters ) {
			_unit = unit;
			// parameters[0] must be a boxed Vector2; the Vector3 field gets a z of 0.
			_destPos = ( Vector2 )parameters[0];
			_damage = ( int )parameters[1];
			_range  = ( float )parameters[2];
			_delayTime = ( float )parameters[3];
			// The unit is moved here in the constructor, before Enter runs.
			_unit.Trans.localPosition = _destPos;
			_Timer = new Timer();
		}
		
		#region IState members
		
		public USType StateType {
			get {
				return USType.DownAttack;
			}
		}

		public void Enter() {
			_orgSpeed = _unit.Speed;
			_unit.DestMovePos = _destPos;
			_unit.SetScaleX(_unit.DestMovePos.x);
			_delayOver = false;
			_unit.SubSkillEffects[_unit.SkillNum].SetActiveRecursively(true);
			_unit.SubSkillEffects[_unit.SkillNum].GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetPosBG, true, 1f, false);
			_Timer.Start();

		}

		
		public void Update() {			
			// _delayOver makes the speed restore and animation switch happen once.
			if( _delayOver ) return;
			if( _Timer.CurrentTime < _delayTime ) {
				;
			}else{
				_unit.Speed = _orgSpeed;
				_delayOver = true;
				// SkillNum 0 to 4 map to ani_skill_lv1 to ani_skill_lv5; other values leave the
				// current animation playing.
				switch(_unit.SkillNum){
				case 0:
					_unit.SetAnimation( UObject.UOBJ_ANI.ani_skill_lv1 );
					break;
					
				case 1:
					_unit.SetAnimation( UObject.UOBJ_ANI.ani_skill_lv2 );
					break;
					
				case 2:
					_unit.SetAnimation( UObject.UOBJ_ANI.ani_skill_lv3 );
					break;
					
				case 3:
					_unit.SetAnimation( UObject.UOBJ_ANI.ani_skill_lv4 );
					break;
					
				case 4:
					_unit.SetAnimation( UObject.UOBJ_ANI.ani_skill_lv5 );
					break;
				}

			}
		}
		
		public void Exit() {
			_unit.SubSkillEffects[_unit.SkillNum].SetActiveRecursively(false);
		}
		
		public void Refresh( params object[] parameters ) {

		}
		
		#endregion
	}
}
