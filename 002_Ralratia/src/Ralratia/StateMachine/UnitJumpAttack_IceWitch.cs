/*
 * Jump attack that moves the unit along linear curves to the target's position over _MoveTime and,
 * on landing, drains queued skill events and vibrates once. After landing the unit is held at the
 * destination, and nothing here ends the state.
 */
using UnityEngine;

namespace Ralratia.StateMachine {
	public class UnitJumpAttack_IceWitch : IState<USType> {
	
		// 이동하는 데 걸리는 시간
		private const float _MoveTime = 0.66666666f;
		// 점프 중 사용 할 커브
		private AnimationCurve _LinearX;
		private AnimationCurve _LinearY;
		
		private Unit _Unit;
		private float _Damage;
		private float _Range;
		private Unit _Target;
		private Vector2 _TargetPos;
		private Timer _Timer = new Timer();
		/// <summary>
		/// Set on the first Update past _MoveTime so the landing work runs once, while later
		/// Updates keep pinning the position.
		/// </summary>
		private bool _Landed;
		
		public UnitJumpAttack_IceWitch( Unit unit, params object[] parameters ) {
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
			// Read once; later movement of the target is not followed.
			_TargetPos = _Target.CurPos2D;
			_Unit.DestMovePos = new Vector3( _TargetPos.x, _TargetPos.y, 0 );
			_LinearX = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.x, _MoveTime, _Unit.DestMovePos.x );
			_LinearY = AnimationCurve.Linear( 0.0f, _Unit.CurPos2D.y, _MoveTime, _Unit.DestMovePos.y );

			_Landed = false;
			_Timer.Start();

		}

		public void Update() {
			float nextX,nextY;
			// 마지막 위치인 경우
			if( _Timer.CurrentTime >= _MoveTime ) {
				nextX = _Unit.DestMovePos.x;
				nextY = _Unit.DestMovePos.y;
				if( !_Landed ) {
					_Landed = true;
					SkillEvent tempSkillEvent = _Unit.GetComponent<SkillEvent>();
					while( tempSkillEvent.SkillDispatch() == true ) {
						;
					}
					VibraterManager.instance.Play();
				}
				
			}
			else {
				// Example: with _MoveTime about 0.667, the halfway point comes at CurrentTime
				// 0.333.
				nextX = _LinearX.Evaluate( _Timer.CurrentTime );
				nextY = _LinearY.Evaluate( _Timer.CurrentTime );
			    
			}
			_Unit.Trans.localPosition = new Vector3( nextX, nextY, _Unit.Trans.localPosition.z );
		}

		public void Exit() {

		}

		public void Refresh( params object[] parameters ) {

		}

	}
}
