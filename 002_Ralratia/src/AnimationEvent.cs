/*
 * Relays animation events to the Unit component on the same object: face changes, part visibility,
 * sounds, effect playback, damage and state changes. Awake caches that Unit, and every handler
 * uses it without a null check. Event_Attack and Event_Attack_Bullet work out damage from a
 * critical roll and an optional soul shot bonus. Event_Attack deals that damage or heal to the
 * target directly and then runs the attacker's on-hit buffs. The bullet handler passes the damage
 * to ShootBullet. End-of-animation handlers move the unit back to Idle or on to SkillReady, Skill
 * or Disappear.
 */
using Ralratia.StateMachine;
using UnityEngine;
using System.Collections.Generic;

public class AnimationEvent : MonoBehaviour
{
	/// <summary>
	/// Set once in Awake, so any handler fired before Awake, or on an object with no Unit, fails.
	/// </summary>
	private Unit _unit;
	
	void Awake()
	{
		_unit = gameObject.GetComponent<Unit>();
	}
	
	public void Event_Screen_End()
	{
		// Restores the normal screen effect, passing the unit's AniTimeScale just as
		// Event_Screen_Effect does.
		GameManager.instance.SetScreenEffect(Ralratia.ScreenEffectType.ScreenEffect_Normal, _unit.AniTimeScale);
	}
	
	public void Event_Screen_Effect(Ralratia.ScreenEffectType effect)
	{
		GameManager.instance.SetScreenEffect(effect, _unit.AniTimeScale);
	}
	
	public void Event_Face_Blink()
	{
		// Blink and normal faces are skipped while the unit is stunned, so the stun face is left
		// as it is.
		if ( USType.DeBuff_Stun != _unit.CurrentState )
			_unit.ModelCostume.FaceBlink();
	}
	
	public void Event_Face_Normal()
	{
		if ( USType.DeBuff_Stun != _unit.CurrentState )
			_unit.ModelCostume.FaceNormal();
	}
	
	public void Event_Face_Attack()
	{
		_unit.ModelCostume.FaceAttack();
	}
	
	public void Event_HidePart(string hidePart)
	{
		_unit.ModelCostume.HidePart(hidePart);
	}
	public void Event_ShowPart(string hidePart)
	{
		_unit.ModelCostume.ShowPart(hidePart);
	}

	public void Event_Hide_All()
	{
		// Zeroing the x and y scale hides the model while the object stays active.
		_unit.Trans.localScale = new Vector3(0, 0, 1);
		_unit.Hideable = true;
	}
	
	public void Event_Select_Start()
	{
		Event_Face_Normal();
	}
	
	public void Event_Select_End()
	{
		// The end of the select animation replaces the current state with Idle.
		_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);	
	}
	
	public void Event_Play_Sound_Attack_Shouting()
	{
		_unit.Play_Sound_Attack_Shouting();
	}
	
	public void Event_Play_Sound_Attack_Start()
	{
		_unit.Play_Sound_Attack_Start();
	}
	
	public void Event_Play_Sound_Attack()
	{
		_unit.Play_Sound_Attack();
	}
	
	public void Event_Play_Sound_Skill_Casting()
	{
		_unit.Play_Sound_Casting_Skill();
	}
	
	public void Event_Play_Sound_Skill_Shouting()
	{
		_unit.Play_Sound_Shouting_Skill();
	}	
	
	public void Event_Play_Sound_Skill_Start()
	{
		_unit.Play_Sound_Skill_Start();
	}

	public void Event_Play_Sound_Skill()
	{
		_unit.Play_Sound_Skill();
	}
	
	public void Event_Attack_Start()
	{
		// Marks the start of the swing by restarting AttackTimer.
		_unit.AttackTimer.Restart();
	}
	
	public void Event_Casting_Effect()
	{
		_unit.CastingEffect.SetActiveRecursively(true);
		// Mirrors the effect to match the model's facing: if this object's x scale is -1, the
		// effect gets (-1,1,1), otherwise (1,1,1). The other effect handlers use the same rule.
		_unit.CastingEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.CastingEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetShoot, false);
	}
	
	public void Event_Attack_Effect()
	{
		// The attack effect is placed on the target, so it is skipped when there is none.
		if (_unit.Target != null)
		{
			_unit.AttackEffect.SetActiveRecursively(true);
			_unit.AttackEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
			_unit.AttackEffect.GetComponent<Effect>().Play(_unit.Target, Effect.RefPosType.TargetDamage, false);
		}
	}
	
	public void Event_Magic_Particle_Start()
	{
		_unit.CastingEffect.SetActiveRecursively(true);
		_unit.CastingEffect.GetComponentInChildren<Effect>().Play(_unit, Effect.RefPosType.TargetPos, true);
	}
	
	public void Event_Magic_Particle_End()
	{
		_unit.CastingEffect.SetActiveRecursively(false);
	}
	
	public void Event_Magic_Effect()
	{
		_unit.CastingEffect.SetActiveRecursively(true);
		_unit.CastingEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.CastingEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetShoot, true);
	}
	
	public void Event_Attack()
	{
		// Reset before the checks, so if the target is null or Unbeatable, nothing else happens
		// and the type stays Normal.
		_unit.Damagetype = Ralratia.DamageType.Normal;
		
		if (_unit.Target != null && !_unit.Target.Unbeatable)
		{
			// The grade passed to the soul shot lookup is always Normal here.
			Ralratia.ItemGradeType soulShotType = Ralratia.ItemGradeType.Normal;
			float dmg;
			// Random.Range with ints leaves out the upper bound, so rolls are 1 to 99. With
			// CriticalRate 20, rolls 1 to 19 crit, which is 19 chances in 99. A rate of 1 or less
			// never crits, and 100 or more always does.
			if( Random.Range(1, 100) < _unit.CriticalRate )
			{
				_unit.Damagetype = Ralratia.DamageType.Critical;
				dmg = _unit.CriticalDMG;
	
				// The soul shot bonus applies only to Character objects, only while UseSoulShot is
				// on, and only when the bonus is positive.
				if ( Ralratia.UOBJ_Type.Character == _unit.ObjectType )
				{
					if ( GameManager.instance.UseSoulShot )
					{
						int add_dmg = MyInfo.instance.GetSoulShotDMG(soulShotType);
				        if( 0 < add_dmg )
				        {
							//2012-05-03 소울샷 조건이 체크됨. 소울샷이 무시되서 이로치 버튼 및 리소스를 초기화 해줌
				            if ( !MyInfo.instance.IsSoulShotDMG () )
				            {
								// This hit still gets the bonus below; only later attacks see
								// UseSoulShot switched off.
								GameManager.instance.SoulShotBtn.gameObject.SetActiveRecursively(false) ;
								GameManager.instance.UseSoulShot = false;
				            }
				                
							_unit.Damagetype = Ralratia.DamageType.Soul_Shot;
							// Adds the bonus as a percent in float math: dmg 200 with add_dmg 30
							// gives 200 + 60 = 260.
							dmg += dmg * add_dmg / 100;
							
							_unit.ActiveSoulShotEffect(_unit.Target, (int)soulShotType);
				        }
					}

				}
			}
			else
			{
				dmg = _unit.DMG;
				
				// The normal attack sound is played here, only on the non-critical path.
				_unit.Play_Sound_Attack();

				if ( Ralratia.UOBJ_Type.Character == _unit.ObjectType )
				{
					if ( GameManager.instance.UseSoulShot )
					{
						int add_dmg = MyInfo.instance.GetSoulShotDMG(soulShotType);
				        if( 0 < add_dmg )
				        {
							//2012-05-03 소울샷 조건이 체크됨. 소울샷이 무시되서 이로치 버튼 및 리소스를 초기화 해줌
				            if ( !MyInfo.instance.IsSoulShotDMG () )
				            {
								GameManager.instance.SoulShotBtn.gameObject.SetActiveRecursively(false);
								GameManager.instance.UseSoulShot = false;
				            }
				                
							_unit.Damagetype = Ralratia.DamageType.Soul_Shot;
							dmg += dmg * add_dmg / 100;
				            
				            _unit.ActiveSoulShotEffect(_unit.Target, (int)soulShotType);
				        }
				        else if ( Ralratia.UOBJ_Type.Character == _unit.ObjectType )
						{
							if ( GameManager.instance._GameType == Ralratia.GameType.Game_Type_Tutorial ){
								_unit.ActiveSoulShotEffect(_unit.Target, (int)soulShotType);
							}
						}
					}
				}
				
			}
			
			// Healers spend the computed amount healing their target instead of damaging it.
			if (_unit.Role == Ralratia.RoleType.Healer)
			{
				//돈 상점 힐러같은 경우는 실제 타겟이 되지 않으면 타겟이 bypass되어서 녹슨 방패 같은 느낌으로 .. 애니메이션만있고 데미지가 없는걸로 보일수 있으니 문제가..
                _unit.Target.AddHeal(_unit, dmg);
			}
			else
			{
				_unit.Target.AddDamage(_unit, dmg, _unit.Damagetype);
				// Each damaging hit gives the attacker VampireVal HP. The health bar and icon get
				// the value before the MaxHP cap below.
				_unit.HP += _unit.VampireVal;
				_unit.HealthUI.HealthPower = _unit.HP;
				
				if ( _unit.HealthIcon != null )
					_unit.HealthIcon.HealthPower = _unit.HP;
				
				// Caps HP: HP 95 plus VampireVal 10 with MaxHP 100 ends at 100.
				if ( _unit.HP >= _unit.MaxHP ) {
					_unit.HP = _unit.MaxHP;
				}
			}

			///// 외부 데미지 적응 buff 
			List<IState<USType>> list = _unit.SearchState(USType.Buff_AddSkillFromAttack);
			// Each on-hit buff state is cast to its concrete class and invoked on the target. The
			// casts rely on SearchState returning only states of the requested type.
			foreach( IState<USType> state in list )
			{
				UnitBuff_AddSkillFromAttack instance = (UnitBuff_AddSkillFromAttack)state;
				instance.Invoke(_unit.Target);
			}
			
			// The target is checked again before the poison and brilliance buff groups.
			if (_unit.Target != null)
			{
				list = _unit.SearchState(USType.Buff_AddPoisonFromAttack);
				foreach( IState<USType> state in list )
				{
					UnitBuff_AddPoisonFromAttack instance = (UnitBuff_AddPoisonFromAttack)state;
					instance.Invoke(_unit.Target);
				}
			}
			
			if (_unit.Target != null)
			{
				list = _unit.SearchState(USType.Buff_Brilliance);
				foreach( IState<USType> state in list )
				{
					UnitBuff_Brilliance instance = (UnitBuff_Brilliance)state;
					instance.Invoke(_unit.Target);
				}
			}

			//data buff 
			list = _unit.SearchState(USType.Buff_Hide);
			// Any Hide buff on the attacker is stopped as soon as it lands a hit.
			foreach( IState<USType> state in list )
			{
				UnitBuff_Hide instance = (UnitBuff_Hide)state;
				_unit.StopState(instance);
			}
			
			//data buff 
			list = _unit.SearchState(USType.Buff_DoubleAttack);

			if ( 0 < list.Count )
			{
				foreach( IState<USType> state in list )
				{
					// DoubleAttack buffs are invoked with no target after each hit.
					UnitBuff_DoubleAttack instance = (UnitBuff_DoubleAttack)state;
					instance.Invoke();
				}
			}
		}
	}

	/// <summary>
	/// This is the ranged version of Event_Attack. It uses the same critical roll and soul shot
	/// bonus but plays no soul shot effect and does not check Unbeatable. It hands the damage to
	/// ShootBullet, and DoubleAttack is its only on-hit buff.
	/// </summary>
	public void Event_Attack_Bullet(int bulletnum)
	{
		if (_unit.Target != null)
		{
			_unit.Damagetype = Ralratia.DamageType.Normal;
			Ralratia.ItemGradeType soulShotType = Ralratia.ItemGradeType.Normal;
			float dmg = _unit.DMG;
			
			if( Random.Range(1, 100) < _unit.CriticalRate )
			{
				_unit.Damagetype = Ralratia.DamageType.Critical;
				dmg = _unit.CriticalDMG;
				
				if ( Ralratia.UOBJ_Type.Character == _unit.ObjectType )
				{
					if ( GameManager.instance.UseSoulShot )
					{
						int add_dmg = MyInfo.instance.GetSoulShotDMG(soulShotType);
						if( 0 < add_dmg )
						{
							//2012-05-03 소울샷 조건이 체크됨. 소울샷이 무시되서 이로치 버튼 및 리소스를 초기화 해줌
							if ( !MyInfo.instance.IsSoulShotDMG () )
							{
								GameManager.instance.SoulShotBtn.gameObject.SetActiveRecursively(false);
								GameManager.instance.UseSoulShot = false;
							}
							
							_unit.Damagetype = Ralratia.DamageType.Soul_Shot;
							dmg += dmg * add_dmg / 100;
						}
					}
				}
			}
			else
			{
				dmg = _unit.DMG;
			}

			// Always fires with index 0, whatever bulletnum holds.
			_unit.ShootBullet(0, _unit.Damagetype, dmg);
			
			//data buff 
			List<IState<USType>> list = _unit.SearchState(USType.Buff_DoubleAttack);
			if ( 0 < list.Count )
			{
				foreach( IState<USType> state in list )
				{
					UnitBuff_DoubleAttack instance = (UnitBuff_DoubleAttack)state;
					instance.Invoke();
				}
			}
		}
	}
	
	public void Event_Attack_End()
	{
		Event_Face_Normal();
		// In MultiAttack, each MultiAttack state strikes its targets and only the idle animation
		// is set. The state itself stays MultiAttack.
		if ( USType.MultiAttack == _unit.CurrentState )
		{
			List<IState<USType>> list = _unit.SearchState(USType.MultiAttack);
			if ( 0 < list.Count )
			{
				foreach( IState<USType> state in list )
				{
					Ralratia.StateMachine.UnitMultiAttack multiAttack = (Ralratia.StateMachine.UnitMultiAttack)state;
					multiAttack.AttackTarget();
				}
			}

			_unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);
		}
		else
		{
			// An active BackStep is stopped, and then the unit returns to Idle.
			List<IState<USType>> list = _unit.SearchState(USType.BackStep);
			if ( 0 < list.Count )
			{
				foreach( IState<USType> state in list )
				{
					Ralratia.StateMachine.UnitBackStep backstep = (Ralratia.StateMachine.UnitBackStep)state;
					_unit.StopState(backstep);
				}
				
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);	
			}
			else
			{
				if (Ralratia.UOBJ_Type.Character == _unit.ObjectType)
				{
					// Characters go to Idle only when not colliding with another character,
					// otherwise the current state is kept.
					if ( !GameManager.instance.CheckCollisionCharacter_Character(_unit) )
					{
						_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
					}
				}
				else
				{
					_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
				}
			}
		}
	}
	
	public void Event_Move_Start()
	{
		// Movement start clears any damage tint and restores the face.
		_unit.Event_Color_Normal();
		Event_Face_Normal();
	}
	
	public void Event_Moving_Start()
	{
		// Moving is true only between these start and end events; Move_End also clears it.
		_unit.Moving = true;
	}
	
	public void Event_Moving_End()
	{
		_unit.Moving = false;
	}
	
	public void Event_Move_End()
	{
		_unit.Moving = false;		
	}
	
	public void Event_Damage_Blending_Start()
	{
		// The damage tint is always applied. The damage face is skipped only for a stunned unit
		// whose name contains DeathWing: a stunned unit with any other name, or a DeathWing that
		// is not stunned, still gets it.
		_unit.Event_Color_Damage();
		
		//2013-03-06 데스윙피격 애니메이션 출력 시 피격 발생
		if ( !_unit.Name.Contains("DeathWing") || USType.DeBuff_Stun != _unit.CurrentState )
			_unit.ModelCostume.FaceDamage();
	}
	
	public void Event_Damage_Blending_End()
	{
		// The face is restored only for units not named DeathWing that are neither Dead nor
		// Disappear. Event_Face_Normal also skips it while the unit is stunned.
		if ( !_unit.Name.Contains("DeathWing") && USType.Dead != _unit.CurrentState && USType.Disappear != _unit.CurrentState )
		{
			Event_Face_Normal();
		}
	}
	
	public void Event_Shield_Effect()
	{
		// The shield effect is activated only if it is inactive, then played again on every event
		// with the mirrored scale.
		if( _unit.ShieldEffect.active == false )
			_unit.ShieldEffect.SetActiveRecursively(true);
		_unit.ShieldEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.ShieldEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetDamage, true);
	}
	
	public void Event_DMG_Effect()
	{
		if( _unit.DMGEffect.active == false )
			_unit.DMGEffect.SetActiveRecursively(true);
		_unit.DMGEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.DMGEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetDamage, true);
	}
	
	public void Event_DR_Effect()
	{
		if( _unit.DREffect.active == false )
			_unit.DREffect.SetActiveRecursively(true);
		_unit.DREffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.DREffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetDamage, true);
	}
	
	public void Event_Die_Start()
	{
		_unit.Event_Color_Normal();
		
		// Death start clears the colour tint and sets the die face.
		_unit.ModelCostume.FaceDie();
	}
	
	public void Event_Die_End()
	{
		// In the tutorial, the death is handed to TutorialManager and the unit is not moved to
		// Disappear.
		if (GameManager.instance._GameType == Ralratia.GameType.Game_Type_Tutorial)
		{
			TutorialManager.instance.MonsterDieEvent();
		}
		else
		{
			_unit.StateTransition(USType.Disappear, Unit.TransitionType.Change);	
		}		
	}
	
	public void Event_KnockDown_End()
	{
		if ( USType.DeBuff_KnockDown == _unit.CurrentState )
		{
			// Stops playback only while knock-down is the current state; Event_StandUp_End later
			// returns the unit to Idle.
			_unit.animation.Stop();
		}
	}

	public void Event_StandUp_Start()
	{
	}
	
	public void Event_StandUp_End()
	{
		_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);	
	}
	
	public void Event_Skill_Casting_Start()
	{
		_unit.Event_Color_Normal();
		_unit.ModelCostume.FaceAttack();
		
		// The circle and casting effects are both mirrored to the model and given the unit's
		// AniTimeScale.
		_unit.SkillCircleEffect.SetActiveRecursively(true);
		_unit.SkillCircleEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.SkillCircleEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetPos, true, _unit.AniTimeScale);
		
		//2012-10-30 궁수 어베이져 스킬 애니메이션이 느려서 문제가 되는 상황 조정
		_unit.SkillCastingEffect.SetActiveRecursively(true);
		_unit.SkillCastingEffect.transform.localScale = (transform.localScale.x > 0.0f)? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
		_unit.SkillCastingEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetPos, false, _unit.AniTimeScale);
	}
	
	public void Event_Skill_Casting_End()
	{		
		_unit.ModelCostume.FaceNormal();
		
		// Both skill effects are switched off before the state changes.
		_unit.SkillCircleEffect.SetActiveRecursively(false);
		_unit.SkillCastingEffect.SetActiveRecursively(false);
		
		// The unit must be a UnitCharacter, because for any other Unit the as-cast yields null.
		// Entry SkillNum + 1 is read, so SkillNum 0 looks at entry 1. If that skill needs no
		// target, the unit goes straight to Skill and returns.
		if ( (_unit as UnitCharacter).CharacterSkillInfos != null
			 && (_unit as UnitCharacter).CharacterSkillInfos[_unit.SkillNum + 1].NeedTarget == false )
		{
			(_unit as UnitCharacter).StateTransition(USType.Skill, Unit.TransitionType.Change);
			return;
		}
		
		// Otherwise Idle first replaces the current state, and then SkillReady is added
		// exclusively on top of it.
		_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);	
		_unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
	}
	
	public void Event_SkillTime_Scale(float val)
	{
	}
	
	public void Event_Skill_Effect_Start()
	{
	}
	
	public void Event_MonsterSkill_Casting_Start()
	{
		// The monster's skill info decides whether it is Unbeatable while casting; Event_Attack
		// skips targets that are Unbeatable.
		_unit.Unbeatable = (_unit as UnitMonster).MonsterSkillInfo.Unbeatable;
	}
	
	public void Event_MonsterSkill_Casting_End()
	{
		// Units whose name contains Nepenthes keep their current state instead of going to Idle,
		// but they still get SkillReady.
		if ( !_unit.Name.Contains("Nepenthes") )
		{
			_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);	
		}
		
		_unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
	}
}
