/*
 * A dash strike: Enter makes the given target the unit's target and sets its speed to 1000. Each
 * Update re-aims at the target's current position and moves; on arrival it deals damage, plays the
 * hit effect, drains skill dispatch, fires end-of-skill buffs and ends the skill.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia.StateMachine
{
	public class UnitDashAttack : IState<USType>
	{
		private const float MoveSpd = 1000f;
		private Unit _Unit;
		private Unit _Target;
		private float _Damage;
		private float _Range;
		
		public UnitDashAttack( Unit unit, params object[] parameters )
		{
			_Unit = unit;
			_Target = (Unit)parameters[0];
			_Damage = (float)parameters[1];
			_Range = (float)parameters[2];
		}

		public USType StateType
		{
			get
			{
				return USType.DashAttack;
			}
		}

		public void Enter()
		{
			_Unit.Target = _Target;
			_Unit.Speed = MoveSpd;
		}

		public void Update()
		{
			if(_Target != null)
			{
				Vector3 dir = (_Target.CurPos - _Unit.CurPos).normalized;
				// The stop point is short of the target by both reach values: 300 apart with
				// DamageRange 40 and AttRange 60 gives a move of 200.
				float length = Vector3.Distance(_Target.CurPos, _Unit.CurPos);
				length -= _Target.DamageRange + _Unit.AttRange;
				_Unit.DestMovePos = _Unit.CurPos + dir * length;
				_Unit.SetScaleX(_Unit.DestMovePos.x);
			}

			if(_Unit.Move())
			{
				if(_Unit.Target != null)
				{
					// A positive range means area damage around the target, routed for character
					// targets by game type; zero or less hits the target alone.
					if(_Range > 0)
					{
						if(_Unit.Target.ObjectType == UOBJ_Type.Character)
						{
							if(GameManager.instance._GameType == GameType.Game_Type_PvP)
							{
								PvPGameManager.instance.AddAreaDamage_PvP(_Unit, _Target.CurPos2D, _Range, _Damage);
							}
							else
							{
								StageGameManager.instance.AddAreaDamage_Monster(_Unit, _Target.CurPos2D, _Range, _Damage);
							}
						}
						else
						{
							GameManager.instance.AddAreaDamage(_Unit, _Target.CurPos2D, _Range, _Damage);
						}					
					}
					else
					{
						_Unit.Target.AddDamage(_Unit, _Damage, DamageType.Normal);
					}
					
					VibraterManager.instance.Play();
				}
				
				SkillEvent skill = _Unit.GetComponent<SkillEvent>();
				skill.Event_Skill_AttackEffect(Effect.RefPosType.TargetDamage);

				// SkillDispatch is called until it returns false.
				while(skill.SkillDispatch()){}

				System.Collections.Generic.List<IState<USType>> states = _Unit.SearchState(USType.Buff_AddSkillFromAllSkillEnd);
				foreach(IState<USType> state in states)
				{
					UnitBuff_AddSkillFromAllSkillEnd item = (UnitBuff_AddSkillFromAllSkillEnd)state;
					item.Invoke();
				}

				skill.Event_Skill_End(1);
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh( params object[] parameters )
		{
		}
	}
}
