/*
 * Two-phase jump attack. The forward phase moves the unit along linear curves from its position to
 * the target's over _MoveTime. On landing it plays the sound and attack effect, drains skill
 * events, vibrates and plays the end animation. The back phase waits for that animation to finish,
 * idles until the animation is switched to move, then calls Move on each Update and goes to Idle
 * when Move returns true.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitJumpAttack_Dragon : IState<USType> {
		
		// 이동하는 데 걸리는 시간
		private const float _MoveTime = 0.53333336f;
		// 점프 중 사용 할 커브
		private AnimationCurve _LinearX;
		private AnimationCurve _LinearY;
		
		private Unit _Unit;
		private float _Damage;
		private float _Range;
		private Unit _Target;
		private Vector2 _TargetPos;
		/// <summary>
		/// Position at Enter, used as the return point.
		/// </summary>
		private Vector2 _OldPos;
		/// <summary>
		/// False while jumping in and true after landing; it picks which half of Update runs.
		/// </summary>
		private bool _Back;
		private Timer _Timer = new Timer();
		
		public UnitJumpAttack_Dragon( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_Target = ( Unit )parameters[0];
			_Damage = ( float )parameters[1];
			_Range = ( float )parameters[2];
		}
		
		public USType StateType {
			get {
				// Same USType as the other jump variants, so the state type alone cannot tell them
				// apart.
				return USType.JumpAttack;
			}
		}
		
		public void Enter() {
			_Unit.Target = _Target;
			_OldPos = _Unit.CurPos2D;
			_TargetPos = _Target.CurPos2D;
			_Unit.DestMovePos = new Vector3( _TargetPos.x, _TargetPos.y, 0 );
			_Unit.SetScaleX( _TargetPos.x );

			_LinearX = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.x, _MoveTime, _Unit.DestMovePos.x );
			_LinearY = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.y, _MoveTime, _Unit.DestMovePos.y );

			_Back = false;
			_Timer.Start();
		}
		
		public void Update() {
			
			if( !_Back ) {
				float nextX,nextY;
				// 마지막 위치인 경우
				if( _Timer.CurrentTime >= _MoveTime ) {
					nextX = _Unit.DestMovePos.x;
					nextY = _Unit.DestMovePos.y;
					
					
					_Unit.GetComponent<AnimationEvent>().Event_Play_Sound_Skill();

					SkillEvent tempSkillEvent = _Unit.GetComponent<SkillEvent>();
					tempSkillEvent.Event_Skill_AttackEffect( Effect.RefPosType.SelfPos );
					while( tempSkillEvent.SkillDispatch() == true ) {
						;
					}
					
					// 반대 위치로 돌아가자
					_Back = true;
					// The curves are rebuilt and the timer restarted here, but the back phase
					// moves through Move, not through these curves.
					_Unit.DestMovePos = new Vector3( _OldPos.x, _OldPos.y, 0 );
					_Unit.SetScaleX( _OldPos.x );
					_LinearX = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.x, _MoveTime, _Unit.DestMovePos.x );
					_LinearY = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.y, _MoveTime, _Unit.DestMovePos.y );
					
					_Timer.Restart();
					
					// Played after the landing work; the back phase checks for this clip by name.
					_Unit.SetAnimation( UObject.UOBJ_ANI.ani_skill_lv1_end );
					
					VibraterManager.instance.Play();
					
					
				}
				else {
					nextX = _LinearX.Evaluate( _Timer.CurrentTime );
					nextY = _LinearY.Evaluate( _Timer.CurrentTime );
					
				}
				_Unit.Trans.localPosition = new Vector3( nextX, nextY, _Unit.Trans.localPosition.z );
			}
			else {
				// Holds idle after the end animation until something switches the animation to
				// move; only then does Move drive the return.
				if( _Unit.PlayAniName != UObject.UOBJ_ANI.ani_move ) {
					if(!_Unit.Animation_Model.IsPlaying("ani_skill_lv1_end")){
						_Unit.SetAnimation( UObject.UOBJ_ANI.ani_idle );
					}
				}
				else {
					// 이동이 끝나면
					if( _Unit.Move() ) {
						// 상태 끝 마치면
						_Unit.StateTransition( USType.Idle );	
					}
				}
			}
		}
		
		public void Exit() {
			// Clears Unbeatable when the state exits.
			_Unit.Unbeatable = false;
		}
		
		public void Refresh( params object[] parameters ) {
			
		}
		
	}
}
