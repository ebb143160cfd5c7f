/*
 * A monster charge skill. Enter sends the unit past the screen edge it faces, hides its health UI
 * and arms the _Init gate. Update has two phases keyed on _Target: after arriving with no target
 * it searches a FAR character, lines up on its row and sets the charge destination; while charging
 * it hits characters near the unit, and on arrival ends the skill. Ending clears _Init, so later
 * Updates do nothing until Enter runs again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia.StateMachine
{
	public class UnitChargeAttack : IState<USType>
	{
		private Unit _Unit;
		private float _Damage;
		private float _Range;
		private float _KnockDownTime;
		private Unit _Target;
		private Unit _InputTarget;
		private bool _Init;

		private Effect _Effect;
		
		public UnitChargeAttack( Unit unit, params object[] parameters )
		{
			_Unit = unit;
			_Damage = (float)parameters[0];
			_Range = (float)parameters[1];
			_KnockDownTime = (float)parameters[2];
			_Target = null;
		}
		
		public USType StateType
		{
			get
			{
				return USType.ChargeAttack;
			}
		}
		
		public void Enter()
		{
			Vector3 multiply = new Vector3(1, 1, 1);
			if(_Unit.Trans.localScale.x < 0)
			{
				multiply.x = -1;
			}
			
			Vector3 destMovePos = new Vector3((MultiResolution.instance.Width + _Unit.collider.bounds.size.x)/2 * multiply.x, _Unit.CurPos.y, _Unit.CurPos.z);
			_Unit.DestMovePos = destMovePos;

			_Unit.HealthUI.Close();
			_Init = true;
		}
		
		public void Update()
		{
			if(_Init == false)
				return;

			if(_Target == null)
			{
				if(Move())
				{
					_Target = GameManager.instance.SearchCharacter(_Unit, (byte)UObject.UOBJ_TARGET_SEARCH_TYPE.FAR);

					if(_Target == null)
					{
						// SubSkillNum is set to the effect count, one past the last index, before
						// the skill end event fires.
						_Unit.SubSkillNum = (_Unit as UnitMonster).MonsterSkillInfo.SkillEffects.Count;
						_Unit.GetComponent<SkillEvent>().Event_Skill_End(0);
						_Init = false;
					}
					else
					{
						Vector3 trans = _Unit.Trans.localPosition;
						trans.y = _Target.Trans.localPosition.y;
						_Unit.Trans.localPosition = trans;
						
						trans = _Target.Trans.localPosition;
						_Unit.SetScaleX(trans.x);

						Vector3 destMovePos;
						// While SubSkillNum is still an effect index the charge stops at x = 0;
						// once past the last index it crosses to the far edge.
						if(_Unit.SubSkillNum <= (_Unit as UnitMonster).MonsterSkillInfo.SkillEffects.Count -1)
						{
							destMovePos = new Vector3(0f, _Unit.CurPos.y, _Unit.CurPos.z);
						}
						else
						{
							destMovePos = new Vector3((MultiResolution.instance.Width + _Unit.collider.bounds.size.x)/2 * _Unit.Trans.localScale.x, _Unit.CurPos.y, _Unit.CurPos.z);
						}
						_Unit.DestMovePos = destMovePos;

						_Unit.Unbeatable = false;
					}
				}
			}
			else if(Move())
			{
					_Target = null;
					_Unit.SubSkillNum = (_Unit as UnitMonster).MonsterSkillInfo.SkillEffects.Count;
					_Unit.GetComponent<SkillEvent>().Event_Skill_End(0);
					_Init = false;
			}
            else
            {
            	foreach(UnitCharacter unit in StageGameManager.instance.Characters)
        		{
            		if(unit.IsDie())
    				{
    					continue;
    				}
            		else
            		{
    					System.Collections.Generic.List<IState<USType>> knockDownStates = unit.SearchState(USType.DeBuff_KnockDown);
    					// Characters carrying a DeBuff_KnockDown state are passed over, so none is
    					// hit again while that state lasts.
    					if( knockDownStates.Count > 0)
    					{
							continue;
						}

						Vector2 findPos = new Vector2(_Unit.CurPos.x, _Unit.CurPos.y);
						
						// The hit test centres on the unit: a character offset (30, 40) is 50 away
						// and is hit when _Range is 50 or more.
						float dist = Vector2.Distance(findPos, unit.CurPos2D);
						if(dist <= _Range)
						{
							VibraterManager.instance.Play();							
							unit.AddDamage(_Unit, _Damage, DamageType.Normal);
							// Knockdown goes only to characters that survive the damage, with the
							// unit's x passed to it.
							if(!unit.IsDie())
							{
								unit.AddKnockDown(_Unit.CurPos.x, _KnockDownTime);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Same stepping as the breath attack: returns true when the distance left is at most one
		/// step, snapping to DestMovePos only if a step leaves less than a step remaining.
		/// </summary>
		private bool Move()
		{
			float _MoveSpd = 0f;
			_MoveSpd = _Unit.Speed * Time.deltaTime;
			if( _Unit.DestDistance > _MoveSpd )
			{
				Vector3 trans = _Unit.Trans.localPosition + _Unit.MoveDir * _MoveSpd;
				trans.z = _Unit.Trans.localPosition.z;
				_Unit.Trans.localPosition = trans;
				if( _Unit.DestDistance < _MoveSpd ) 
				{ 
					_Unit.Trans.localPosition = _Unit.DestMovePos;
					return true;
				}
			}
			else
			{
				return true;
			}
			return false;
		}
		
		public void Exit()
		{
		}
		
		public void Refresh( params object[] parameters )
		{
		}
	}
}
