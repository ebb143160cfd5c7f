/*
 * One-shot state: on Enter, if the target is alive and its HP is at or below _HP, it deals damage
 * of MaxHP plus DR (500 plus 20 gives 520) and stops itself; otherwise it stays, with nothing to
 * do.
 */
namespace Ralratia.StateMachine {
	public class UnitBuff_Assassination : IState<USType> {

		private Unit _Unit;
		private Unit _Target;
		private int _HP;

		public UnitBuff_Assassination( Unit unit, params object[] parameters ) {
			_Unit = unit;
			_Target = ( Unit )parameters[0];
			_HP = ( int )parameters[1];
		}

		public USType StateType {
			get {
				return USType.Buff_Assassination;
			}
		}

		public void Enter() {
			if( _Target != null && !_Target.IsDie() && _Target.HP <= _HP ) {
				_Target.AddDamage( _Unit, _Target.MaxHP + _Target.DR, DamageType.Normal );
				_Unit.StopState( this );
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
