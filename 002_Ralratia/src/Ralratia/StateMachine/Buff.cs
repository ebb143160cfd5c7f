/*
 * Defines buff states for a unit's state machine. Each buff reads its settings from a params
 * object array in a fixed order and unboxes them, so callers must pass values boxed as exactly the
 * expected type, since an int boxed where a float is read throws. Timed buffs start a Timer in
 * Enter, and Update asks the unit to stop the state once elapsed time reaches the duration; a
 * duration of zero or less never expires this way. Refresh reloads the settings for a buff that is
 * already active and restarts its timer. The Invoke methods let an attack trigger a linked skill,
 * a sub-effect or an extra attack.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
	public class UnitBuff_AddSkillFromAttack : IState<USType>
	{
		private Unit _Unit;
		
		private int _Rate;
		private float _Time;
		private int _Level;
		private int _ConnectID;
		
		private Timer _Timer;
		
		public UnitBuff_AddSkillFromAttack(Unit unit, params object[] parameters)
		{
			_Unit = unit;
			
			// Parameter order is rate, duration, level, linked skill id.
			_Rate = (int)parameters[0];
			_Time = (float)parameters[1];
			_Level = (int)parameters[2];
			_ConnectID = (int)parameters[3];
			
			// The timer exists only for a positive duration, and Enter, Update and Exit all test
			// the same condition before using it.
			if(_Time > 0.0f) _Timer = new Timer();
		}
		
		public USType StateType
		{
			get { return USType.Buff_AddSkillFromAttack; }
		}
		
		public void Enter()
		{
			if(_Time > 0.0f) _Timer.Start();
		}
		
		public void Update()
		{
			if(_Time > 0.0f)
			{
				if(_Timer.CurrentTime >= _Time)
				{
					_Unit.StopState(this);
				}
			}
		}
	
		public void Invoke(Unit target)
		{
			if(_ConnectID > 0)
			{
				// 해당 level이 되면 스킬을 바꾼다.
				int randomNum = UnityEngine.Random.Range(1, 100);
				
				if(randomNum <= _Rate)
				{
					// 방향을 바꾸기 위한..
					Unit oldTarget = _Unit.Target;
					
					// The hit target becomes the unit's target while the skill is added, then the
					// previous target is put back.
					_Unit.Target = target;
					
					if(_Unit.ObjectType == UOBJ_Type.Character)
					{
						(_Unit as UnitCharacter).AddSkill(_ConnectID, _Level);
					}
					else if(_Unit.ObjectType == UOBJ_Type.PvP)
					{
						(_Unit as UnitPvP).AddSkill(_ConnectID,_Level);
					}
					else		// Monster
					{
						(_Unit as UnitMonster).AddSkill(_ConnectID, false);
					}
					_Unit.Target = oldTarget;
				}
			}
		}
		
		public void Exit()
		{
			if(_Time > 0.0f) _Timer.Stop();
		}
		
		/// <summary>
		/// Stops the timer and starts it again from zero with the new duration.
		/// </summary>
		public void Refresh(params object[] parameters)
		{
			// Exit stops the timer first; if the buff was created with no positive duration, a new
			// timer is created and started here instead of restarted.
			Exit();
			
			_Rate  = (int)parameters[0];
			_Time  = (float)parameters[1];
			_Level = (int)parameters[2];
			_ConnectID = (int)parameters[3];
			
			if(_Time > 0.0f)
			{
				if(_Timer == null)
				{
					_Timer = new Timer();
					_Timer.Start();
				}
				else
				{
					_Timer.Restart();
				}
			}
		}

	}
	
	public class UnitBuff_AddPoisonFromAttack : IState<USType>
	{
		private Unit _Unit;
		
		private int _SubSkillNum;
		private float _Time;
		
		private int _Level;		
		private int _ConnectID;		
		
		private Timer _Timer;	
		
		public UnitBuff_AddPoisonFromAttack(Unit unit, params object[] parameters)
		{
			_Unit = unit;
			
			// Parameter order is sub-effect index, duration, level, linked skill id.
			_SubSkillNum = (int)parameters[0];
			_Time = (float)parameters[1];
			
			_Level = (int)parameters[2];
			_ConnectID = (int)parameters[3];
			
			if(_Time > 0.0f) _Timer = new Timer();
		}
		
		public USType StateType
		{
			get { return USType.Buff_AddPoisonFromAttack; }
		}
		
		public void Enter()
		{
			_Unit.ActiveSubEffect(_Unit, _SubSkillNum);
			
			if(_Time > 0.0f) _Timer.Start();
		}
		
		public void Update()
		{
			if(_Time > 0.0f && _Timer.CurrentTime >= _Time)
			{
				_Unit.StopState(this);						
			}
			else
			{
				// While paused, the sub-effect object is hidden; once play resumes, it is
				// reactivated and replayed, attached to the unit's damage point.
				if(GameManager.instance.GamePause)
				{
					if(_Unit.SubSkillEffects[_SubSkillNum].active)
					{
						_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively(false);
					}
				}
				else
				{
					if(!_Unit.SubSkillEffects[_SubSkillNum].active)
					{
						_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively(true);
						_Unit.SubSkillEffects[_SubSkillNum].GetComponent<Effect>().Play(_Unit, Effect.RefPosType.TargetDamage, true);
					}
				}
			}
		}
	
		public void Invoke(Unit target)
		{
			// 해당 level이 되면 스킬을 바꾼다.
			if(_ConnectID > 0)
			{
				if(_Unit.ObjectType == UOBJ_Type.Character)
				{
					(_Unit as UnitCharacter).AddSkill(_ConnectID,_Level);
				}
				else if(_Unit.ObjectType == UOBJ_Type.PvP)
				{
					(_Unit as UnitPvP).AddSkill(_ConnectID,_Level);
				}
				else		// Monster
				{
					(_Unit as UnitMonster).AddSkill(_ConnectID, false);
				}
			}			
		}
		
		public void Exit()
		{
			// Exit hides the sub-effect whether or not the buff was timed.
			_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively(false);
			if(_Time > 0.0f) _Timer.Stop();
		}
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			
			_SubSkillNum = (int)parameters[0];
			_Time  = (float)parameters[1];
			
			_Level = (int)parameters[2];
			_ConnectID = (int)parameters[3];
			
			if(_Time > 0.0f)
			{
				if(_Timer == null)
				{
					_Timer = new Timer();
					_Timer.Start();
				}
				else
				{
					_Timer.Restart();
				}
			}
		}

	}
	
	public class UnitBuff_Brilliance : IState<USType>
	{
		private Unit _Unit;
		
		private int _Level;
		
		private int _SubSkillNum;
		private float _Time;	
		
		private int _ConnectID;		
		
		private Timer _Timer;	
		
		public UnitBuff_Brilliance(Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_SubSkillNum = (int)parameters[0];
			_Time = (float)parameters[1];
			_Level = (int)parameters[2];
			_ConnectID = (int)parameters[3];
			
			if(_Time > 0.0f) _Timer = new Timer();
		}
		
		public USType StateType
		{
			get { return USType.Buff_Brilliance; }
		}
		
		public void Enter()
		{
			if(_Time > 0.0f) _Timer.Start();
		}
		
		public void Update()
		{
			if(_Time > 0.0f)
			{
				if(_Timer.CurrentTime >= _Time)
				{
					_Unit.StopState(this);
				}
			}
		}
	
		public void Invoke(Unit target)
		{
			// 해당 level이 되면 스킬을 바꾼다.
			if(_ConnectID > 0)
			{
				if(_Unit.ObjectType == UOBJ_Type.Character)
				{
					(_Unit as UnitCharacter).AddSkill(_ConnectID,_Level);
				}
				else if(_Unit.ObjectType == UOBJ_Type.PvP)
				{
					(_Unit as UnitPvP).AddSkill(_ConnectID,_Level);
				}
				else		// Monster
				{
					(_Unit as UnitMonster).AddSkill(_ConnectID, false);
				}

				// The sub-effect is shown on the hit target, and only when a linked skill is set.
				_Unit.ActiveSubEffect(target, _SubSkillNum);				
			}
		}
		
		public void Exit()
		{
			if(_Time > 0.0f) _Timer.Stop();
		}
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			
			_SubSkillNum = (int)parameters[0];
			_Time  = (float)parameters[1];
			
			_Level = (int)parameters[2];
			_ConnectID = (int)parameters[3];
			
			if(_Time > 0.0f)
			{
				if(_Timer == null)
				{
					_Timer = new Timer();
					_Timer.Start();
				}
				else
				{
					_Timer.Restart();
				}
			}
		}

	}
	
	public class UnitBuff_Hide : IState<USType>
	{
		private Unit _Unit;
		
		private float _Time;
		private int _OldCriticalValue;
		
		private int _CriticalValue;
		
		private Timer _Timer;		
		
		private float _Heal;
		private float _CycleTime;
		private float _Cycle;		
		
		public UnitBuff_Hide(Unit unit, params object[] parameters)
		{
			_Unit = unit;
		
			// Critical rate is forced to 100 while hidden; the parameters are heal amount and heal
			// interval.
			_CriticalValue = 100;
			_Heal = (float)parameters[0];
			_Cycle = (float)parameters[1];
			
			_Timer = new Timer();
		}
		
		public USType StateType
		{
			get { return USType.Buff_Hide; }
		}
		
		public void Enter()
		{
			// The previous critical rate is saved so Exit can restore it.
			_OldCriticalValue = _Unit.CriticalRate;
			_Unit.CriticalRate = _CriticalValue;
			
			if(_Unit.ObjectType == UOBJ_Type.Character)
			{
				// Characters reset targeting through the PvP or monster routine depending on the
				// game type, and all other units through the character routine.
				if(GameManager.instance._GameType == GameType.Game_Type_PvP)
				{
					GameManager.instance.ResetTarget_PvP(_Unit);
				}
				else
				{
					GameManager.instance.ResetTarget_Monster(_Unit);
				}
			}
			else
			{
				GameManager.instance.ResetTarget_Character(_Unit);
			}
			
			_Unit.ReleaseTarget();
			_Unit.InitSlot();
			
			_Unit.StateTransition(USType.Idle);
			
			_Unit.HideColor = 0.2f;
			_Unit.Event_Color_Normal();			 
			
			_Unit.Unbeatable = true;

			_Timer.Start();
		}
		
		public void Update()
		{
			// _CycleTime starts at 0, so the first heal lands on the first Update; with an
			// interval of 2 the heals then follow at 2, 4 and so on, at most one per Update.
			if(_Timer.CurrentTime >= _CycleTime)
			{
				_CycleTime += _Cycle;
				_Unit.AddHeal(_Unit, _Heal);
			}
			else if(GameManager.instance.GamePause && _Unit.SkillEffects[_Unit.SkillNum].active)
			{
				_Unit.SkillEffects[_Unit.SkillNum].SetActiveRecursively(false);
			}
		}
		
		public void Exit()
		{
			_Unit.CriticalRate = _OldCriticalValue;			
			_Unit.HideColor = 0.5f;
			_Unit.Event_Color_Normal();
			
			_Unit.Unbeatable = false;
			
			if(_Time > 0.0f) _Timer.Stop();			
		}
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			
			_Unit.Unbeatable = true;
			// Exit has already restored the saved rate, so re-saving it here keeps the original
			// value rather than 100 as the one restored later.
			_Unit.CriticalRate = _OldCriticalValue;
			_Heal = (float)parameters[0];
			_Cycle = (float)parameters[1];
			
			_OldCriticalValue = _Unit.CriticalRate;
			_Unit.CriticalRate = _CriticalValue;

			if(_Time > 0.0f)
			{
				if(_Timer == null)
				{
					_Timer = new Timer();
					_Timer.Start();
				}
				else
				{
					_Timer.Restart();
				}
			}
		}

	}
	
	public class UnitBuff_DoubleAttack : IState<USType>
	{
		private Unit _Unit;
		
		private int _Rate;
		
		private bool _Attack;
			
		public UnitBuff_DoubleAttack(Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Rate = (int)parameters[0];
			_Attack = false;
		}
		
		public USType StateType
		{
			get { return USType.Buff_DoubleAttack; }
		}
		
		public void Enter()
		{
			
		}
		
		public void Update()
		{
			
		}
		
		/// <summary>
		/// Successful rolls alternate: the first starts an extra base attack and returns true, and
		/// the next only clears the flag, so extra attacks cannot chain. With rate 30, rolls of 10
		/// then 20 give an attack and then a reset, while a roll of 80 leaves the flag as it is.
		/// </summary>
		public bool Invoke()
		{
			int randomNum = UnityEngine.Random.Range(1, 100);
			
			if(randomNum <= _Rate)
			{
				if(_Attack == false)
				{
					if(_Unit.Target != null && _Unit.Target.IsDie() == false)
					{
						_Attack = true;
						_Unit.StateTransition(USType.BaseAttack);
						return true;
					}			
				}	
				else
				{
					_Attack = false;
				}
			}
			
			return false;
		}
		
		public void Exit()
		{
			
		}
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			_Rate  = (int)parameters[0];
		}

	}
}
