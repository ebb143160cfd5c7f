/*
 * Jump attack: Enter records where the target is at that moment and builds two linear curves from
 * the unit's position to that point over _MoveTime. Update moves the unit along them. Once time is
 * up it holds the unit at the destination and fires the sound, skill effect, queued skill events,
 * skill end and vibration.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitJumpAttack : IState<USType> {
		
		// 이동하는 데 걸리는 시간
		private const float _MoveTime = 0.33333333f;
		// 점프 중 사용 할 커브
		private AnimationCurve _LinearX;
		private AnimationCurve _LinearY;
		
		private Unit _Unit;
		private float _Damage;
		private float _Range;
		private Unit _Target;
		private Vector2 _TargetPos;
		/// <summary>
		/// Created with the instance and started in Enter.
		/// </summary>
		private Timer _Timer = new Timer();
		
		public UnitJumpAttack( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_Target = ( Unit )parameters[0];
			_Damage = ( float )parameters[1];
			_Range = ( float )parameters[2];
		}
		
		public USType StateType {
			get {
				return USType.JumpAttack;
			}
		}
		
		public void Enter() {
			_Unit.Target = _Target;
			// A snapshot taken once, so the jump does not follow the target if it moves later.
			_TargetPos = _Target.CurPos2D;
			_Unit.DestMovePos = new Vector3( _TargetPos.x, _TargetPos.y, 0 );
			_LinearX = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.x, _MoveTime, _Unit.DestMovePos.x );
			_LinearY = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.y, _MoveTime, _Unit.DestMovePos.y );

			_Timer.Start();

		}
		
		public void Update() {
			float nextX,nextY;
			// 마지막 위치인 경우
			if( _Timer.CurrentTime >= _MoveTime ) {
				nextX = _Unit.DestMovePos.x;
				nextY = _Unit.DestMovePos.y;
				_Unit.Play_Sound_Skill( );
				_Unit.SkillEffects[_Unit.SkillNum].SetActiveRecursively(true);
				_Unit.SkillEffects[_Unit.SkillNum].GetComponent<Effect>().Play(_Unit, Effect.RefPosType.TargetPos, true, _Unit.AniTimeScale , false);
				
				SkillEvent tempSkillEvent = _Unit.GetComponent<SkillEvent>();
				while( tempSkillEvent.SkillDispatch() == true ) {
					;
				}
				tempSkillEvent.Event_Skill_End(1);
				VibraterManager.instance.Play();
				
			}
			else {
				// Example: from x 0 to x 3, CurrentTime 0.1667 gives about x 1.5.
				nextX = _LinearX.Evaluate( _Timer.CurrentTime );
				nextY = _LinearY.Evaluate( _Timer.CurrentTime );
			    
			}
			// Only x and y are driven; z keeps its current value.
			_Unit.Trans.localPosition = new Vector3( nextX, nextY, _Unit.Trans.localPosition.z );
		}
		
		public void Exit() {
			
		}
		
		public void Refresh( params object[] parameters ) {
			
		}
		
	}
}
