/*
 * State that does all its work in Enter. It aims at the given target, drains queued skill events
 * and shoots bullet SkillNum + 1 with _Damage and _Range. It then puts the old target back and
 * chains _ConnectID unless that is negative.
 */
namespace Ralratia.StateMachine {
	public class UnitOneShotDeadAttack : IState<USType> {
		private Unit _Unit;
		private float _Damage;
		private Unit _Target;
		private float _Range;
		
		private int _Level;
		private int _ConnectID;
		
		private Unit _OldTarget;
		
		public UnitOneShotDeadAttack( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_Target = ( Unit )(parameters[0]);
			// parameters[1] must be a boxed int; it is widened into the float field.
			_Damage = ( int )parameters[1];
			_Range = ( float )parameters[2];
			
			_Level = ( int )parameters[3];
			_ConnectID = ( int )parameters[4];
		}
		
		public USType StateType {
			get {
				return USType.OneShotDeadAttack;
			}
		}
		
		public void Enter() {
			_OldTarget = _Unit.Target;
			_Unit.Target = _Target;
			SkillEvent tempSkillEvent = _Unit.GetComponent<SkillEvent>();
			
			while(tempSkillEvent.SkillDispatch() == true ) {
				;
			}
			
			
			_Unit.ShootBullet( _Unit.SkillNum + 1, DamageType.Normal, _Damage, _Range );
			// The old target is restored before AddSkill, so the chained skill sees it rather than
			// _Target.
			_Unit.Target = _OldTarget;
			if( _ConnectID >= 0 ) {
				if( _Unit.ObjectType == UOBJ_Type.Character ) {
					( _Unit as UnitCharacter ).AddSkill( _ConnectID, _Level );
				}
				else if( _Unit.ObjectType == UOBJ_Type.PvP ) {
					( _Unit as UnitPvP ).AddSkill( _ConnectID, _Level );
				}
				else {
					( _Unit as UnitMonster ).AddSkill( _ConnectID, false );
				}
			}
		}
		
		public void Update() {
		}
		
		public void Exit() {
		}
		
		public void Refresh( params object[] parameters ) {
		}
	}
}
