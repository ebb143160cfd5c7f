/*
 * Builds and runs the skill state for each kind of unit. The factory maps the unit's skill type to
 * one of nine classes and returns null otherwise. On Enter, each state picks an animation from
 * SkillNum, or fires SkillEvent calls directly when no clip exists or the skill plays none.
 * Character and PvP states also invoke every AddSkillFromSkillStart buff with the next skill's
 * number. Monster and boss states resume the AI timer on Exit when the unit has a MonsterAISkill.
 * Within these classes, only the character state and the dragon's second skill leave on their own,
 * after five seconds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia.StateMachine
{
	public static class UnitSkillFactory
	{
		public static IState<USType> CreateSkill(Unit unit, params object[] parameters)
		{
			switch (unit.StateTypes.skillType)
			{
			case UnitSkillType.CharacterSkill:
				return new UnitCharacterSkill(unit, parameters);
			case UnitSkillType.PvPSkill:
				return new UnitPvPSkill(unit, parameters);
			case UnitSkillType.MonsterSkill:
				return new UnitMonsterSkill(unit, parameters);
			case UnitSkillType.GhostSkill:
				return new UnitGhostSkill(unit, parameters);
			case UnitSkillType.BossNepenthesSkill:
				return new UnitBossNepenthesSkill(unit, parameters);
			case UnitSkillType.BossBaphometSkill:
				return new UnitBossBaphometSkill(unit, parameters);
			case UnitSkillType.BossIceWitchSkill:
				return new UnitBossIceWitchSkill(unit, parameters);
			case UnitSkillType.BossIfritSkill:
				return new UnitBossIfritSkill(unit, parameters);
			case UnitSkillType.BossDragonSkill:
				return new UnitBossDragonSkill(unit, parameters);
			default:
				return null;
			}
		}
	}
	
	public class UnitCharacterSkill : IState<USType>
	{
		private UnitCharacter _unit;
		
		/// <summary>
		/// Started in Enter and read by Update to end the state after five seconds.
		/// </summary>
		private Timer _timer = new Timer();
		
		public UnitCharacterSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitCharacter;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			// Restarting here makes the five seconds count from each skill start.
			_timer.Start();
			
			// The number of the skill after the current one (index SkillNum + 1 in
			// CharacterSkillInfos) is handed to each AddSkillFromSkillStart buff, together with
			// the current target.
			int continueSkillNo = _unit.CharacterSkillInfos[_unit.SkillNum +1].No;
			List< IState<USType> > usList = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
			foreach(IState<USType> state in usList)
			{
				UnitBuff_AddSkillFromSkillStart addSkillFromSkillStart = (UnitBuff_AddSkillFromSkillStart)state;
				addSkillFromSkillStart.Invoke(_unit.Target, continueSkillNo);
			}
			
			// SkillNum 0, 1, 2, 5 and 6 map to skill animations lv1 to lv5. Any other number, such
			// as 3 or 4, keeps the lv1 default.
			UObject.UOBJ_ANI skillAni = UObject.UOBJ_ANI.ani_skill_lv1;
			switch (_unit.SkillNum)
			{
			case 0:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv1;
				break;
			case 1:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv2;
				break;
			case 2:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv3;
				break;
			case 5:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv4;
				break;
			case 6:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv5;
				break;
			}
			
			// When the unit's animation has no clip with that name, the start, execute and end
			// skill events are called at once, in that order, instead of playing an animation.
			if(_unit.animation[skillAni.ToString()] == null)
			{
				_unit.GetComponent<SkillEvent>().Event_Skill_Start();
				_unit.GetComponent<SkillEvent>().Event_Skill_Execute();
				_unit.GetComponent<SkillEvent>().Event_Skill_End(0);
			}
			else
				_unit.SetAnimation(skillAni);
		}
		
		public void Update()
		{
			// Returns to Idle once more than five seconds have passed since Enter.
			if(_timer.CurrentTime > 5f)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}

	/// <summary>
	/// Same Enter as the character skill state but without a timer, so Update never leaves the
	/// state by itself.
	/// </summary>
	public class UnitPvPSkill : IState<USType>
	{
		private UnitPvP _unit;
		
		public UnitPvPSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitPvP;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{			
			int continueSkillNo = _unit.CharacterSkillInfos[_unit.SkillNum +1].No;
			List< IState<USType> > usList = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
			foreach(IState<USType> state in usList)
			{
				UnitBuff_AddSkillFromSkillStart addSkillFromSkillStart = (UnitBuff_AddSkillFromSkillStart)state;
				addSkillFromSkillStart.Invoke(_unit.Target, continueSkillNo);
			}
			
			UObject.UOBJ_ANI skillAni = UObject.UOBJ_ANI.ani_skill_lv1;
			switch (_unit.SkillNum)
			{
			case 0:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv1;
				break;
			case 1:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv2;
				break;
			case 2:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv3;
				break;
			case 5:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv4;
				break;
			case 6:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv5;
				break;
			}

			if(_unit.animation[skillAni.ToString()] == null)
			{
				_unit.GetComponent<SkillEvent>().Event_Skill_Start();
				_unit.GetComponent<SkillEvent>().Event_Skill_Execute();
				_unit.GetComponent<SkillEvent>().Event_Skill_End(0);
			}
			else
				_unit.SetAnimation(skillAni);
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
	
	/// <summary>
	/// Monster skill state: the animation is chosen from SkillNum as for characters, with no buff
	/// invocation.
	/// </summary>
	public class UnitMonsterSkill : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitMonsterSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitMonster;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{			
			UObject.UOBJ_ANI skillAni = UObject.UOBJ_ANI.ani_skill_lv1;
			switch (_unit.SkillNum)
			{
			case 0:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv1;
				break;
			case 1:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv2;
				break;
			case 2:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv3;
				break;
			case 5:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv4;
				break;
			case 6:
				skillAni = UObject.UOBJ_ANI.ani_skill_lv5;
				break;
			}
			
			if(_unit.animation[skillAni.ToString()] == null)
			{
				_unit.GetComponent<SkillEvent>().Event_Skill_Start();
				_unit.GetComponent<SkillEvent>().Event_Skill_Execute();
				_unit.GetComponent<SkillEvent>().Event_Skill_End(0);
			}
			else
				_unit.SetAnimation(skillAni);
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
			// Resumes the AI timer on leaving, but only when the monster has an AI skill.
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}

		public void Refresh(params object[] parameters) {}
	}

	public class UnitGhostSkill : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitGhostSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitGhost;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			// Ghost skill 0 plays the lv1 animation. Skill 1 starts the skill event and calls
			// SkillDispatch until it returns false, so all its dispatches happen inside Enter.
			switch (_unit.SkillNum)
			{
			case 0:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1);
				break;
			case 1:
				SkillEvent se = _unit.GetComponent<SkillEvent>();
				se.Event_Skill_Start();
				while(se.SkillDispatch()){}
				break;
			}
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}
		
		public void Refresh(params object[] parameters) {}
	}
	
	public class UnitBossNepenthesSkill : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitBossNepenthesSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitBossNepenthes;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			// Nepenthes skills 0 and 1 play animations. Skill 2 runs all its dispatches within
			// Enter, and any other number does nothing.
			switch (_unit.SkillNum)
			{
			case 0:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1);
				break;
			case 1:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv2);
				break;
			case 2:
				SkillEvent se = _unit.GetComponent<SkillEvent>();
				se.Event_Skill_Start();
				while(se.SkillDispatch()){}
				break;
			}
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}
		
		public void Refresh(params object[] parameters) {}
	}

	public class UnitBossBaphometSkill : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitBossBaphometSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitBossBaphomet;
			// For skill 1, the constructor rather than Enter calls ResetTarget_Character for this
			// boss, releases its target and reinitialises its slots.
			if(_unit.SkillNum == 1)
			{
				GameManager.instance.ResetTarget_Character(_unit);
				_unit.ReleaseTarget();
				_unit.InitSlot();
			}
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			switch (_unit.SkillNum)
			{
			case 0:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1);
				break;
			case 1:
				// Skill 1 fires the start and execute events before playing the lv2 animation.
				_unit.GetComponent<SkillEvent>().Event_Skill_Start();
				_unit.GetComponent<SkillEvent>().Event_Skill_Execute();
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv2);
				break;
			case 2:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv3);
				break;
			}
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}
		
		public void Refresh(params object[] parameters) {}
	}

	public class UnitBossIceWitchSkill : IState<USType>
	{
		private UnitBossIceWitch _unit;
		
		public UnitBossIceWitchSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitBossIceWitch;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			switch (_unit.SkillNum)
			{
			case 0:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1);
				break;
			case 1:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv2);
				break;
			case 2:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv3);
				break;
			// Skill 3 sets the lv4 animation first and then fires the start and execute events.
			case 3:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv4);
				_unit.GetComponent<SkillEvent>().Event_Skill_Start();
				_unit.GetComponent<SkillEvent>().Event_Skill_Execute();
				break;
			}
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}
		
		public void Refresh(params object[] parameters) {}
	}

	public class UnitBossIfritSkill : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitBossIfritSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitBossIfrit;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			switch (_unit.SkillNum)
			{
			case 0:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1);
				break;
			case 1:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv2);
				break;
			case 2:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv3);
				break;
			// Skill 3 runs all its dispatches within Enter.
			case 3:
				SkillEvent se = _unit.GetComponent<SkillEvent>();
				se.Event_Skill_Start();
				while(se.SkillDispatch()){}
				break;
			}
		}
		
		public void Update()
		{
		}
		
		public void Exit()
		{
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}
		
		public void Refresh(params object[] parameters) {}
	}

	public class UnitBossDragonSkill : IState<USType>
	{
		private UnitMonster _unit;

		/// <summary>
		/// Created and started only when skill 1 enters.
		/// </summary>
		private Timer _Timer;
		
		public UnitBossDragonSkill(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitBossDragon;
		}
		
		public USType StateType
		{
			get { return USType.Skill; }
		}
		
		public void Enter()
		{
			switch (_unit.SkillNum)
			{
			case 0:
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv1);
				break;
			case 1:
				_Timer = new Timer();
				_Timer.Start();
				_unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_lv2);
				
				break;
			case 2:
				SkillEvent se = _unit.GetComponent<SkillEvent>();
				se.Event_Skill_Start();
				while(se.SkillDispatch()){}
				break;
			}
		}
		
		public void Update()
		{
			// SkillNum is tested first, so the timer is read only for skill 1. That skill returns
			// to Idle after five seconds.
			if(_unit.SkillNum == 1 && _Timer.CurrentTime > 5f)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
			}
		}
		
		public void Exit()
		{
			if(_unit.MonsterAISkill != null)
				_unit.ResumeAiTimer();
		}
		
		public void Refresh(params object[] parameters) {}
	}
}
