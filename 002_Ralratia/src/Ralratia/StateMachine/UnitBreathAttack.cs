/*
 * A boss breath skill made of repeated screen-wide passes. Enter sends the unit past the screen
 * edge it faces, hides its health UI and starts the flame effect. Update alternates two phases
 * keyed on _Target: with no target the unit travels, then searches the nearest character and sets
 * up a pass; with a target it sweeps across burning characters ahead of it, and on arrival either
 * counts the pass or ends the skill once the repeat count is reached. The unit must be a
 * UnitMonster and, for the burn check, a UnitBossDragon.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitBreathAttack : IState<USType>
	{
		private Unit _Unit;
		private float _Damage;
		private float _Range;
		private Unit _Target;
		private Vector3 Dir;
		private bool _Init;

		public UnitBreathAttack( Unit unit, params object[] parameters )
		{
			_Unit = unit;
			_Damage = (float)parameters[0];
			_Range = (float)parameters[1];
		}

		public USType StateType
		{
			get
			{
				return USType.BreathAttack;
			}
		}
		
		public void Enter()
		{
			Vector3 multiply = new Vector3(1, 1, 1);
			if(_Unit.Trans.localScale.x < 0)
			{
				multiply.x = -1;
			}

			// The destination is half a screen plus half the collider from the centre: width 800
			// and collider width 200 give x = ±500, just off screen.
			Vector3 destMovePos = new Vector3((MultiResolution.instance.Width + _Unit.collider.bounds.size.x)/2 * multiply.x, _Unit.CurPos.y, _Unit.CurPos.z);
			_Unit.DestMovePos = destMovePos;
			
			_Unit.HealthUI.Close();
			_Unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv3);
			_Unit.SkillEffects[_Unit.SkillNum].SetActiveRecursively(true);
			if(_Unit.Trans.localScale.x > 0)
			{
				_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("1").gameObject.SetActiveRecursively(false);
				_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("2").gameObject.SetActiveRecursively(false);
			}
			else
			{
				_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("3").gameObject.SetActiveRecursively(false);
				_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("4").gameObject.SetActiveRecursively(false);
			}
			_Unit.SkillEffects[_Unit.SkillNum].GetComponent<Effect>().Play(_Unit, Effect.RefPosType.TargetShoot, true, _Unit.AniTimeScale, false);
		}

		public void Update()
		{
			if(_Target == null)
			{
				if(Move())
				{
					// The search happens only after arrival; when a pass has just ended the unit
					// is already at its destination, so Move returns true at once and the next
					// pass is set up on the following frame.
					_Target = GameManager.instance.SearchCharacter(_Unit, (byte)UObject.UOBJ_TARGET_SEARCH_TYPE.NEAR);
					
					if(_Target != null)
					{
						Vector3 trans = _Unit.Trans.localPosition;
						// The unit is aligned with the target's row only when the search found one.
						trans.y = _Target.Trans.localPosition.y;
						_Unit.Trans.localPosition = trans;
						// Facing is set from the target's x before the destination and the effect pair are
						// chosen, so the pass crosses toward the target and the flames match the new direction.
						_Unit.SetScaleX(_Target.Trans.localPosition.x);
					}
					
					Vector3 destMovePos;
					BaseSkillInfo skillInfo = (_Unit as UnitMonster).MonsterSkillInfo;
					// After the last pass, or when no character was found, the unit heads to x = 0
					// at a height offset from the bottom of the screen; otherwise it crosses to
					// the edge in the direction it now faces.
					if(skillInfo.CurrentRepeatCount >= skillInfo.RepeatCount || _Target == null)
					{
						destMovePos = new Vector3(0f, -MultiResolution.instance.Height/2 + GameManager.instance.LimitPosMaxY, _Unit.CurPos.z);
					}
					else
					{
						destMovePos = new Vector3((MultiResolution.instance.Width + _Unit.collider.bounds.size.x)/2 * _Unit.Trans.localScale.x, _Unit.CurPos.y, _Unit.CurPos.z);
					}
					_Unit.DestMovePos = destMovePos;
					
					// Only the flame pair for the current facing is shown: facing right uses 3 and
					// 4, facing left 1 and 2.
					if(_Unit.Trans.localScale.x > 0)
					{
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("1").gameObject.SetActiveRecursively(false);
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("2").gameObject.SetActiveRecursively(false);
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("3").gameObject.SetActiveRecursively(true);
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("4").gameObject.SetActiveRecursively(true);
					}
					else
					{
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("1").gameObject.SetActiveRecursively(true);
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("2").gameObject.SetActiveRecursively(true);
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("3").gameObject.SetActiveRecursively(false);
						_Unit.SkillEffects[_Unit.SkillNum].transform.FindChild("4").gameObject.SetActiveRecursively(false);
					}
					_Unit.SkillEffects[_Unit.SkillNum].GetComponent<Effect>().Play(_Unit, Effect.RefPosType.TargetShoot, true, _Unit.AniTimeScale, false);
				}
			}
			else
			{
				if(Move())
				{
					// Arrival ends the skill once enough passes are counted; otherwise clearing
					// the target sends the next Update back to the search phase.
					if((_Unit as UnitMonster).MonsterSkillInfo.CurrentRepeatCount >= (_Unit as UnitMonster).MonsterSkillInfo.RepeatCount)
					{
						_Unit.GetComponent<SkillEvent>().Event_Skill_End(0);
					}
					else
					{
						_Target = null;
						(_Unit as UnitMonster).MonsterSkillInfo.CurrentRepeatCount ++;
					}
				}
				else
				{
					foreach(UnitCharacter unit in StageGameManager.instance.Characters)
					{
						if(unit.IsDie())
							continue;
						
						// The burn centre sits LengthBreath ahead of the unit: at x = 100 facing
						// left with LengthBreath 150 it is x = -50, and a character 30 units from
						// that point is hit when _Range is 30 or more. AddFlameDamage is called on
						// every such frame.
						Vector2 findPos = new Vector2(_Unit.CurPos.x, _Unit.CurPos.y);
						if(_Unit.Trans.localScale.x < 0) // 왼쪽
						{
							findPos.x -= (_Unit as UnitBossDragon).LengthBreath;
						}
						else // 오른쪽
						{
							findPos.x += (_Unit as UnitBossDragon).LengthBreath;
						}
						
						float dist = Vector2.Distance(findPos, unit.CurPos2D);
						if(dist <= _Range)
						{
							unit.AddFlameDamage(_Unit, _Damage);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Moves one step of Speed times deltaTime toward DestMovePos and reports arrival. With a
		/// step of 12 and 30 left it moves and returns false; at 18 left it moves, and if
		/// DestDistance then reads under 12 it snaps to the destination and returns true. With 10
		/// left at the start it returns true without moving.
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
            _Unit.StopSound(15);
            // Exit turns the whole effect off and clears Unbeatable, however the skill ended.
            _Unit.SkillEffects[_Unit.SkillNum].SetActiveRecursively(false);
			_Unit.Unbeatable = false;
		}

		public void Refresh( params object[] parameters )
		{
		}
	}
}
