/*
 * Unit states for a generic IState<USType> state machine, together with the factories that build
 * them. Each state is constructed with its Unit and a positional object array of parameters. It is
 * then driven through Enter, Update each frame, Exit, and Refresh for new parameters. Small static
 * factories create a state only when the unit's StateTypes field names the matching variant, and
 * return null otherwise. UnitStateFactory sends a USType to the right small factory, and states
 * that time out end themselves through StopState on their unit.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	#region UnitState - Teleport
	
	/// <summary>
	/// Waits _delayTime on its timer, then teleports once to the target's side and starts the skill
	/// effect and animation; after that, Update returns at once.
	/// </summary>
	public class UnitTeleport : IState<USType>
	{
		private Unit _unit;
		private Unit _target;
		
		private float _range;
		private float _delayTime;
		private bool _delayOver;
		
		private Timer _Timer;
		
		/// <summary>
		/// Expects target Unit, range and delay in that order; each (float) cast unboxes and throws
		/// InvalidCastException unless the boxed value is exactly a float, so a boxed int or double
		/// fails.
		/// </summary>
		public UnitTeleport(Unit unit, params object[] parameters)
		{
			_unit = unit;
			_target = (Unit)parameters[0];
			_range = (float)parameters[1];
			_delayTime = (float)parameters[2];
			
			_Timer = new Timer();
		}

		public USType StateType
		{
			get
			{
				return USType.Teleport;
			}
		}
		
		/// <summary>
		/// Restarting the timer and clearing _delayOver lets a re-entered instance run the delay
		/// again.
		/// </summary>
		public void Enter()
		{
			_Timer.Start();
			
			_delayOver = false;
		}
		
		public void Update()
		{
			if(_delayOver)
			{
				return;
			}
			
			// The check runs once per frame, so the teleport happens on the first frame at or
			// after the delay rather than exactly at it.
			if(_Timer.CurrentTime >= _delayTime)
			{
				_delayOver = true;
				
				_unit.Hideable = false;
				_unit.Unbeatable = false;
				
				// The unit lands on the side it started from, _range away from the target: with
				// the target at x 100 and the unit at x 300, a range of 50 puts it at 150 with
				// scale x -1 so it faces the target; z is set to 1 either way.
				if(_target.Trans.localPosition.x < _unit.Trans.localPosition.x)
				{
					_unit.Trans.localPosition = new Vector3(_target.Trans.localPosition.x + _range, 
															_target.Trans.localPosition.y, 
															1.0f);
					_unit.Trans.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				else
				{
					_unit.Trans.localPosition = new Vector3(_target.Trans.localPosition.x - _range, 
															_target.Trans.localPosition.y, 
															1.0f);
					_unit.Trans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				
				_unit.SetTarget(_target);
				_unit.UpdateDestPos();
				
				// SkillNum must be a valid index into SkillEffects, and that entry must carry an
				// Effect component; the object is activated before Play runs.
				Effect skillEffect = _unit.SkillEffects[_unit.SkillNum].GetComponent<Effect>();
				skillEffect.gameObject.SetActiveRecursively(true);
				skillEffect.Play(_unit, Effect.RefPosType.TargetPos, false, 1.0f, false);
				
				// Only SkillNum 0 to 4 select an animation; any other value leaves the current
				// animation playing.
				switch(_unit.SkillNum)
				{
					case 0: _unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1); break;
					case 1: _unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv2); break;
					case 2: _unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv3); break;
					case 3: _unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv4); break;
					case 4: _unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv5); break;
				}
			}
		}
		
		/// <summary>
		/// Exit clears only Unbeatable; Hideable is cleared in Update, so leaving before the delay
		/// ends leaves Hideable as it was.
		/// </summary>
		public void Exit()
		{
			_unit.Unbeatable = false;
		}
		
		/// <summary>
		/// Empty, so reapplying the state keeps the first target, range and delay.
		/// </summary>
		public void Refresh(params object[] parameters)
		{
		}
	}
	
	#endregion
	
	#region UnitState - TransferAggro
	
	/// <summary>
	/// Returns null for any transferAggroType other than TransferAggro, so callers must handle a missing
	/// state.
	/// </summary>
	public static class UnitTransferAggroFactory
	{
		public static IState<USType> CreateTransferAggro(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.transferAggroType)
			{
				case UnitTransferAggroType.TransferAggro: return new UnitTransferAggro(unit, parameters);
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Holds a target and a rate that other code reads through the public properties, and asks the
	/// unit to stop it through StopState once _transferTime has passed; its own methods change
	/// nothing on the unit.
	/// </summary>
	public class UnitTransferAggro : IState<USType>
	{
		private Unit _unit;
		
		public Unit _target {get; set;}
		public float _rateValue {get; set;}
		
		private float _transferTime;
		
		private Timer _Timer;
		
		/// <summary>
		/// Parameters are the target Unit, the rate and the duration in that order, with both
		/// numbers boxed as float.
		/// </summary>
		public UnitTransferAggro(Unit unit, params object[] parameters)
		{
			_unit = unit;
			_target = (Unit)parameters[0];
			_rateValue = (float)parameters[1];
			_transferTime = (float)parameters[2];
			
			_Timer = new Timer();
		}
		
		public USType StateType
		{
			get
			{
				return USType.TransferAggro;
			}
		}
		
		public void Enter()
		{
			_Timer.Start();
		}
		
		public void Update()
		{
			// With a duration of 3, the first Update at or after 3 stops the state; a duration of
			// 0 or less stops it on the first Update.
			if(_Timer.CurrentTime >= _transferTime)
			{
				_unit.StopState(this);
				return;
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters)
		{
			// Refresh overwrites all three values and restarts the timer, so a repeated transfer
			// runs its full new duration from now rather than adding to what remained.
			Exit();
			
			_target = (Unit)parameters[0];
			_rateValue = (float)parameters[1];
			_transferTime = (float)parameters[2];
			_Timer.Restart();
		}
	}
	
	#endregion
	
	#region UnitState - TransferScale
	
	/// <summary>
	/// Like the other factories, returns null unless the unit's transferScaleType is TransferScale.
	/// </summary>
	public static class UnitTransferScaleFactory
	{
		public static IState<USType> CreateTransferScale(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.transferScaleType)
			{
				case UnitTransferScaleType.TransferScale: return new UnitTransferScale(unit, parameters);
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Pulses the unit's uniform scale. Until _transTime it steps y toward _scaleValue by 0.02 per
	/// frame, then steps it back to the original y. Each frame y is mirrored into x with x's sign
	/// kept, so a left-facing unit stays flipped, and the state stops itself once the original
	/// scale is back.
	/// </summary>
	public class UnitTransferScale : IState<USType>
	{
		private Unit _unit;
		
		private float _transTime;
		private float _scaleValue;
		
		private Vector3 _orgScale;
		private float _addScale;
		
		private Timer _Timer;
		
		/// <summary>
		/// Parameters are the target scale and then the duration, both boxed floats.
		/// </summary>
		public UnitTransferScale(Unit unit, params object[] parameters)
		{
			_unit = unit;
			_scaleValue = (float)parameters[0];
			_transTime = (float)parameters[1];
			
			_Timer = new Timer();
		}
		
		public USType StateType
		{
			get
			{
				return USType.TransferScale;
			}
		}
		
		public void Enter()
		{
			// The original scale is captured on entry, so it reflects the unit when the state
			// starts; the return phase and Exit both restore to it.
			_orgScale = _unit.transform.localScale;
			
			// The direction is based on y, which stays positive for a unit flipped to face left.
			if(_orgScale.y < _scaleValue) _addScale = 0.02f;
			else _addScale = -0.02f;
			
			_Timer.Start();
		}
		
		public void Update()
		{
			Vector3 newScale = _unit.transform.localScale;
			
			// Return phase: Mathf.Abs ignores any sign flip from the growth phase, and the clamps
			// stop the step at exactly _orgScale.y so the equality test below can succeed.
			if(_Timer.CurrentTime >= _transTime)
			{
				if(newScale.y > _orgScale.y)
				{
					newScale.y -= Mathf.Abs(_addScale);
					if(newScale.y < _orgScale.y) newScale.y = _orgScale.y;
				}
				else if(newScale.y < _orgScale.y)
				{
					newScale.y += Mathf.Abs(_addScale);
					if(newScale.y > _orgScale.y) newScale.y = _orgScale.y;
				}
				
				if(newScale.x < 0.0f) newScale.x = -newScale.y;
				else newScale.x = newScale.y;
				
				if(newScale.x == _orgScale.x && newScale.y == _orgScale.y)
				{
					// StopState is called before the final scale is written, so this frame's
					// assignment still takes effect.
					_unit.StopState(this);
				}
				
				_unit.transform.localScale = newScale;
			}
			else
			{
				// Once y equals the target it holds there until _transTime; exact equality works
				// because the clamps below set y to exactly _scaleValue.
				if(newScale.y == _scaleValue)
				{
					return;
				}
				
				// Example: original y 1, target 1.1, step +0.02; y climbs 1.02, 1.04 and so on,
				// and the step that would pass 1.1 is clamped to 1.1.
				if(_addScale < 0.0f && newScale.y > _scaleValue)
				{
					newScale.y += _addScale;
					if(newScale.y < _scaleValue) newScale.y = _scaleValue;
				}
				else if(_addScale > 0.0f && newScale.y < _scaleValue)
				{
					newScale.y += _addScale;
					if(newScale.y > _scaleValue) newScale.y = _scaleValue;
				}
				
				if(newScale.x < 0.0f) newScale.x = -newScale.y;
				else newScale.x = newScale.y;
				
				if(newScale.y == _scaleValue)
				{
					// The sign is reversed on reaching the target, but until _transTime the early
					// return above stops any further steps.
					_addScale *= -1.0f;
				}
				
				_unit.transform.localScale = newScale;
			}
		}
		
		public void Exit()
		{
			// Restores the scale captured in Enter, undoing any partial pulse.
			_unit.transform.localScale = _orgScale;
		}
		
		/// <summary>
		/// Refresh restores the original scale first, so a re-applied pulse starts from the
		/// unscaled unit. The captured _orgScale is not recomputed; the step direction is chosen
		/// again for the new target.
		/// </summary>
		public void Refresh(params object[] parameters)
		{
			Exit();
			
			_scaleValue = (float)parameters[0];
			_transTime = (float)parameters[1];
			if(_orgScale.y < _scaleValue) _addScale = 0.02f;
			else _addScale = -0.02f;
			_Timer.Restart();
		}
	}
	
	#endregion
	
	#region UnitState - Wait
	
	public static class UnitWaitFactory
	{
		public static IState<USType> CreateWait(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.waitType)
			{
				case UnitWaitType.Wait: return new UnitWait(unit, parameters);
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Plays the idle animation on entry and does nothing each frame; it never stops itself.
	/// </summary>
	public class UnitWait : IState<USType>
	{
		private Unit _unit;
		
		public UnitWait(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get
			{
				return USType.Wait;
			}
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters)
		{
		}
	}
	
	#endregion
	
	#region UnitState Factory
	
	/// <summary>
	/// Maps each USType to its per-state factory and always passes UnitSelf, so UnitSelf must be
	/// assigned before CreateState; the parameters array goes through unchanged and must match what
	/// the chosen state's constructor expects.
	/// </summary>
	public sealed class UnitStateFactory : BaseFactory<USType>
	{
		public Unit UnitSelf {get;set;}
		
		public UnitStateFactory()
		{
		}
		
		public override IState<USType> CreateState(USType state, params object[] parameters)
		{
			switch(state)
			{
				case USType.Idle:
					return UnitIdleFactory.CreateIdle(UnitSelf, parameters);
				case USType.Select:
					return UnitSelectFactory.CreateSelect(UnitSelf, parameters);
				case USType.Move:
					return UnitMoveFactory.CreateMove(UnitSelf, parameters);
				case USType.Approach:
					return UnitApproachFactory.CreateApproach(UnitSelf, parameters);
				case USType.SkillReady:
					return UnitSkillReadyFactory.CreateSkillReady(UnitSelf, parameters);
				case USType.SkillCasting:
					return UnitSkillCastingFactory.CreateSkillCasting(UnitSelf, parameters);
				case USType.Skill:
					return UnitSkillFactory.CreateSkill(UnitSelf, parameters);
				case USType.SkillEnd:
					return UnitSkillEndFactory.CreateSkillEnd(UnitSelf, parameters);
				case USType.Dead:
					return UnitDeadFactory.CreateDead(UnitSelf, parameters);
				case USType.Disappear:
					return UnitDisappearFactory.CreateDisappear(UnitSelf, parameters);
				case USType.Damage:
					return UnitDamageFactory.CreateDamage(UnitSelf, parameters);
				case USType.Stand:
					return UnitStandFactory.CreateStand(UnitSelf, parameters);
				case USType.Spawn:
					return UnitSpawnFactory.CreateSpawn(UnitSelf, parameters);
				case USType.Entrance:
					return UnitEntranceFactory.CreateEntrance(UnitSelf, parameters);
				case USType.Wait:
					return UnitWaitFactory.CreateWait(UnitSelf, parameters);
				case USType.Clear:
					return UnitClearFactory.CreateClear(UnitSelf, parameters);
				case USType.Teleport:
					return UnitTeleportFactory.CreateTeleport(UnitSelf, parameters);
					
				case USType.Buff_AddTargetDMG:
					return UnitBuff_AddTargetDMGFactory.CreateBuff_AddTargetDMG(UnitSelf, parameters);
				case USType.Buff_AddPoisonFromAttack:
					return UnitBuff_AddPoisonFromAttackFactory.CreateBuff_AddPoisonFromAttack(UnitSelf, parameters);
				case USType.Buff_AddSkillFromAllSkillEnd:
					return UnitBuff_AddSkillFromAllSkillEndFactory.CreateBuff_AddSkillFromAllSkillEnd(UnitSelf, parameters);
				case USType.Buff_AddSkillFromAttack:
					return UnitBuff_AddSkillFromAttackFactory.CreateBuff_AddSkillFromAttack(UnitSelf, parameters);
				case USType.Buff_AddSkillFromDamage:
					return UnitBuff_AddSkillFromDamageFactory.CreateBuff_AddSkillFromDamage(UnitSelf, parameters);
				case USType.Buff_AddSkillFromSkillStart:
					return UnitBuff_AddSkillFromSkillStartFactory.CreateBuff_AddSkillFromSkillStart(UnitSelf, parameters);
				case USType.Buff_AddSkillFromSkillEnd:
					return UnitBuff_AddSkillFromSkillEndFactory.CreateBuff_AddSkillFromSkillEnd(UnitSelf, parameters);
				case USType.Buff_Aggro:
					return UnitBuff_AggroFactory.CreateBuff_Aggro(UnitSelf, parameters);
				case USType.Buff_ArmourOfFaith:
					return UnitBuff_ArmourOfFaithFactory.CreateBuff_ArmourOfFaith(UnitSelf, parameters);
				case USType.Buff_Assassination:
					return UnitBuff_AssassinationFactory.CreateBuff_Assassination(UnitSelf, parameters);
				case USType.Buff_AttSPD:
					return UnitBuff_AttSPDFactory.CreateBuff_AttSPD(UnitSelf, parameters);
				case USType.Buff_Brilliance:
					return UnitBuff_BrillianceFactory.CreateBuff_Brilliance(UnitSelf, parameters);
				case USType.Buff_ColdSlow:
					return UnitBuff_ColdSlowFactory.CreateBuff_ColdSlow(UnitSelf, parameters);
				case USType.Buff_CriticalDMG:
					return UnitBuff_CriticalDMGFactory.CreateBuff_CriticalDMG(UnitSelf, parameters);
				case USType.Buff_CriticalDMGOnce:
					return UnitBuff_CriticalDMGOnceFactory.CreateBuff_CriticalDMGOnce(UnitSelf, parameters);
				case USType.Buff_CriticalRate:
					return UnitBuff_CriticalRateFactory.CreateBuff_CriticalRate(UnitSelf, parameters);
				case USType.Buff_CriticalRateOnce:
					return UnitBuff_CriticalRateOnceFactory.CreateBuff_CriticalRateOnce(UnitSelf, parameters);
				case USType.Buff_DMGTarget:
					return UnitBuff_DMGTargetFactory.CreateBuff_DMGTarget(UnitSelf, parameters);
				case USType.Buff_DMG:
					return UnitBuff_DMGFactory.CreateBuff_DMG(UnitSelf, parameters);
				case USType.Buff_DoubleAttack:
					return UnitBuff_DoubleAttackFactory.CreateBuff_DoubleAttack(UnitSelf, parameters);
				case USType.Buff_DRTarget:
					return UnitBuff_DRTargetFactory.CreateBuff_DRTarget(UnitSelf, parameters);
				case USType.Buff_DR:
					return UnitBuff_DRFactory.CreateBuff_DR(UnitSelf, parameters);
				case USType.Buff_Evasion:
					return UnitBuff_EvasionFactory.CreateBuff_Evasion(UnitSelf, parameters);
				case USType.Buff_PoisonArea:
					return UnitBuff_PoisonAreaFactory.CreateBuff_PoisonArea(UnitSelf, parameters);
				case USType.Buff_FlameArea:
					return UnitBuff_FlameAreaFactory.CreateBuff_FlameArea(UnitSelf, parameters);
				case USType.Buff_FlameCircle:
					return UnitBuff_FlameCircleFactory.CreateBuff_FlameCircle(UnitSelf, parameters);
				case USType.Buff_Heal:
					return UnitBuff_HealFactory.CreateBuff_Heal(UnitSelf, parameters);
				case USType.Buff_HealIncrease:
					return UnitBuff_HealIncreaseFactory.CreateBuff_HealIncrease(UnitSelf, parameters);
				case USType.Buff_Hide:
					return UnitBuff_HideFactory.CreateBuff_Hide(UnitSelf, parameters);
				case USType.Buff_HPMax:
					return UnitBuff_HPMaxFactory.CreateBuff_HPMax(UnitSelf, parameters);
				case USType.Buff_HealFromDamage:
					return UnitBuff_HealFromDamageFactory.CreateBuff_HealFromDamage(UnitSelf, parameters);
				case USType.Buff_Invincible:
					return UnitBuff_InvincibleFactory.CreateBuff_Invincible(UnitSelf, parameters);
				case USType.Buff_Shield:
					return UnitBuff_ShieldFactory.CreateBuff_Shield(UnitSelf, parameters);
				case USType.Buff_SkillTimer:
					return UnitBuff_SkillTimerFactory.CreateBuff_SkillTimer(UnitSelf, parameters);
				case USType.Buff_Rebirth:
					return UnitBuff_RebirthFactory.CreateBuff_Rebirth(UnitSelf, parameters);
	                                
				case USType.DeBuff_Bleed:
					return UnitDeBuff_BleedFactory.CreateDeBuff_Bleed(UnitSelf, parameters);
				case USType.DeBuff_ColdSlow:
					return UnitDeBuff_ColdSlowFactory.CreateDeBuff_ColdSlow(UnitSelf, parameters);
				case USType.DeBuff_CriticalDMG:
					return UnitDeBuff_CriticalDMGFactory.CreateDeBuff_CriticalDMG(UnitSelf, parameters);
				case USType.DeBuff_CriticalRate:
					return UnitDeBuff_CriticalRateFactory.CreateDeBuff_CriticalRate(UnitSelf, parameters);
				case USType.DeBuff_DMG:
					return UnitDeBuff_DMGFactory.CreateDeBuff_DMG(UnitSelf, parameters);
				case USType.DeBuff_DR:
					return UnitDeBuff_DRFactory.CreateDeBuff_DR(UnitSelf, parameters);
				case USType.DeBuff_Evasion:
					return UnitDeBuff_EvasionFactory.CreateDeBuff_Evasion(UnitSelf, parameters);
				case USType.DeBuff_Flame:
					return UnitDeBuff_FlameFactory.CreateDeBuff_Flame(UnitSelf, parameters);
				case USType.DeBuff_HPMax:
					return UnitBuff_HPMaxFactory.CreateBuff_HPMax(UnitSelf, parameters);
				case USType.DeBuff_KnockBack:
					return UnitDeBuff_KnockBackFactory.CreateDeBuff_KnockBack(UnitSelf, parameters);
				case USType.DeBuff_KnockDown:
					return UnitDeBuff_KnockDownFactory.CreateDeBuff_KnockDown(UnitSelf, parameters);
				case USType.DeBuff_PoisonArrow:
					return UnitDeBuff_PoisonArrowFactory.CreateDeBuff_PoisonArrow(UnitSelf, parameters);
				case USType.DeBuff_PoisonSword:
					return UnitDeBuff_PoisonSwordFactory.CreateDeBuff_PoisonSword(UnitSelf, parameters);
				case USType.DeBuff_PoisonCloud:
					return UnitDeBuff_PoisonCloudFactory.CreateDeBuff_PoisonCloud(UnitSelf, parameters);
				case USType.DeBuff_Stun:
					return UnitDeBuff_StunFactory.CreateDeBuff_Stun(UnitSelf, parameters);
					
				case USType.BaseAttack:
					return UnitBaseAttackFactory.CreateBaseAttack(UnitSelf, parameters);
				case USType.DashAttack:
					return UnitDashAttackFactory.CreateDashAttack(UnitSelf, parameters);
				case USType.ChargeAttack:
					return UnitChargeAttackFactory.CreateChargeAttack(UnitSelf, parameters);
				case USType.JumpAttack:
					return UnitJumpAttackFactory.CreateJumpAttack(UnitSelf, parameters);
				case USType.BulletAttack:
					return UnitBulletAttackFactory.CreateBulletAttack(UnitSelf, parameters);
				case USType.OneShotDeadAttack:
					return UnitOneShotDeadAttackFactory.CreateOneShotDeadAttack(UnitSelf, parameters);
				case USType.DownAttack:
					return UnitDownAttackFactory.CreateDownAttack(UnitSelf, parameters);
				case USType.MultiAttack:
					return UnitMultiAttackFactory.CreateMultiAttack(UnitSelf, parameters);
				case USType.BlizzardAttack:
					return UnitBlizzardAttackFactory.CreateBlizzardAttack(UnitSelf, parameters);
				case USType.IceFlowerAttack:
					return UnitIceFlowerAttackFactory.CreateIceFlowerAttack(UnitSelf, parameters);
				case USType.BreathAttack:
					return UnitBreathAttackFactory.CreateBreathAttack(UnitSelf, parameters);
					
				case USType.BackStep:
					return UnitBackStepFactory.CreateBackStep(UnitSelf, parameters);
				case USType.TransferScale:
					return UnitTransferScaleFactory.CreateTransferScale(UnitSelf, parameters);
				case USType.TransferAggro:
					return UnitTransferAggroFactory.CreateTransferAggro(UnitSelf, parameters);
			}
			
			// Any USType not listed yields null, as do the per-state factories when the unit's
			// StateTypes names no matching variant, so callers must check the result.
			return null;
		}
	}
	
	#endregion
}
