/*
 * A one-shot skill state: Enter aims at a given target, fires a skill bullet, optionally grants a
 * connected skill and switches straight back to Idle, so Update has no work.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitBulletAttack : IState<USType>
	{
		private const float MoveTime = 0.53333336f;
		private Unit _Unit;
		private AnimationCurve _LinearX;
		private AnimationCurve _LinearY;
		private float _Damage;
		private Unit _Target;
		private float _Range;
		private int _Level;

		private int _ConnectID;
		private Unit _OldTarget;
		
		public UnitBulletAttack( Unit unit, params object[] parameters )
		{
			_Unit = unit;
			_Target = (Unit)parameters[0];
			// Damage must be boxed as an int and is widened into the float field; target, range,
			// level and connect id sit around it in order.
			_Damage = (int)parameters[1];
			_Range = (float)parameters[2];
			_Level = (int)parameters[3];
			_ConnectID = (int)parameters[4];
		}

		public USType StateType
		{
			get
			{
				return USType.BulletAttack;
			}
		}

		public void Enter()
		{
			// The unit's own target is swapped only for the shot, since ShootBullet works from
			// Target, and is restored right after.
			_OldTarget = _Unit.Target;
			_Unit.Target = _Target;
			_Unit.SetScaleX(_Target.Trans.localPosition.x);
			_Unit.ShootBullet(_Unit.SkillNum+1, DamageType.Skill, _Damage, _Range);
			_Unit.Target = _OldTarget;
			
			// A negative connect id grants nothing; monsters get the skill with false instead of
			// the level.
			if( _ConnectID >= 0 )
			{
				if(_Unit.ObjectType == UOBJ_Type.Character)
				{
					UnitCharacter unit = _Unit as UnitCharacter;
					unit.AddSkill(_ConnectID, _Level);
				}
				else if(_Unit.ObjectType == UOBJ_Type.PvP)
				{
					UnitPvP unit = _Unit as UnitPvP;
					unit.AddSkill(_ConnectID, _Level);
				}
				else if(_Unit.ObjectType == UOBJ_Type.Monster)
				{
					UnitMonster unit = _Unit as UnitMonster;
					unit.AddSkill(_ConnectID, false);
				}
			}
			
			_Unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
		}

		public void Update()
		{
		}
		
		public void Exit()
		{
		}

		public void Refresh( params object[] parameters )
		{
		}

	}
}
