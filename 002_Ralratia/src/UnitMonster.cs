/*
 * Monster unit that combines timed AI skill selection with an aggro table. Start runs every
 * passive skill once and creates one timer per AI item group. Update pauses those timers while the
 * game is paused, and CheckAI picks a skill when a group's timer passes its check time, locking
 * the other timers until ResumeAiTimer runs. Damage taken and heals feed AggroInfos, and
 * ChangeAggroTarget re-sorts that table and switches target when a rival leads by more than the
 * trigger value.
 */
using System.Collections.Generic;

using UnityEngine;

using Ralratia;
using Ralratia.StateMachine;

public class UnitMonster : Unit
{
    public Monster.GradeType             Grade;
    /// <summary>
    /// Write-only property: the value goes straight into StateTypes.spawnType.
    /// </summary>
    public Ralratia.StateMachine.UnitSpawnType    SpawnType
    {
        set { StateTypes.spawnType = value; }
    }
    public MonsterAISkill       MonsterAISkill  { get; set; }
    public MonsterAITargeting   MonsterAggroInfo { get; set; }
    public MonsterSkillInfo     MonsterSkillInfo { get; set; }

    public int  DropItemID       { get; set; }
    public int  DropItemQuantity { get; set; }
    public int  DropItemRate     { get; set; }
    public int  DropItemGroup    { get; set; }

    /// <summary>
    /// One threat entry: a unit and its accumulated aggro. Entries are appended per unit and are
    /// not removed anywhere in this class.
    /// </summary>
    [System.Serializable]
    public class AggroInfo
    {
        public Unit         _unit;
        public float        _aggro;

        public void Init()
        {
            _unit = null;
            _aggro = 0f;
        }

        public void AddAggro(float val)
        {
            _aggro += val;
        }
    }
    public List<AggroInfo>  AggroInfos  = new List<AggroInfo>();
    /// <summary>
    /// One timer per AI item group, indexed by the group numbers used with MonsterAISkill; left
    /// null when Start finds no MonsterAISkill.
    /// </summary>
    private Timer[]         _aiTimer { get; set; }
    public Timer            AggroInitTimer { get; set; }
    private Timer           _aggroCheckTimer { get; set; }
    /// <summary>
    /// Index of the AI group whose skill is running, or -1 when none is; while it is set, only that
    /// group's timer may be resumed.
    /// </summary>
    private int             _curAITimerNum = -1;

    public override void Awake()
    {
        base.Awake();
        StateTypes.idleType                 = UnitIdleType.MonsterIdle;
        StateTypes.moveType                 = UnitMoveType.MonsterMove;
        StateTypes.approachType             = UnitApproachType.MonsterApproach;
        StateTypes.deBuff_StunType          = UnitDeBuff_StunType.DeBuff_MonsterStun;
        StateTypes.skillcastingType         = UnitSkillCastingType.MonsterSkillCasting;
        StateTypes.skillType                = UnitSkillType.MonsterSkill;
        StateTypes.skillReadyType           = UnitSkillReadyType.MonsterSkillReady;
        StateTypes.deadType                 = UnitDeadType.MonsterDead;
        StateTypes.disappearType            = UnitDisappearType.MonsterDisappear;
    }

    public override void Start()
    {
        base.Start();
        // Each passive skill is made current in turn and dispatched until SkillDispatch returns
        // false, so MonsterSkillInfo ends up holding the last passive skill.
        if (MonsterAISkill != null)
        {
            if (MonsterAISkill.MonsterSkillInfos.ContainsKey(CommandType.PASSIVE))
            {
                MonsterSkillManager.SkillGroup passiveSkillGroup = MonsterAISkill.MonsterSkillInfos[CommandType.PASSIVE];
                foreach (MonsterSkillInfo skillInfo in passiveSkillGroup.MonsterSkillInfos)
                {
                    this.MonsterSkillInfo = skillInfo;
                    this.GetComponent<SkillEvent>().Event_Skill_Start();
                    while (this.GetComponent<SkillEvent>().SkillDispatch());
                }
            }
            _aiTimer = new Timer[MonsterAISkill.AIItemGroupsCount];
            for (int i = 0; i < MonsterAISkill.AIItemGroupsCount; ++i )
            {
                _aiTimer[i] = new Timer();
                _aiTimer[i].Start();
            }
        }

        if (MonsterAggroInfo != null)
        {
            _aggroCheckTimer = new Timer();
            _aggroCheckTimer.Start();
            // AggroInitTimer is created only when ResetTime is positive and stays null otherwise.
            if (MonsterAggroInfo.ResetTime > 0)
            {
                AggroInitTimer = new Timer();
                AggroInitTimer.Start();
            }
        }
    }

    public override void Update()
    {
        if (MonsterAISkill != null)
        {
            // On unpause, a stopped timer resumes only when no group is locked or it is the locked
            // group, so PauseAiTimer's choice survives a pause cycle.
            for (int i = 0; i < MonsterAISkill.AIItemGroupsCount; ++i)
            {
                if (GameManager.instance.GamePause)
                {
                    if (_aiTimer[i].IsStarted)
                    {
                        _aiTimer[i].Pause();
                    }
                }
                else
                {
                    if (false == _aiTimer[i].IsStarted && (_curAITimerNum == -1 || i == _curAITimerNum))
                    {
                        _aiTimer[i].Continue();
                    }
                }
            }
        }
        base.Update();
    }

    public bool CheckAI()
    {
        if (MonsterAISkill != null)
        {
            for (int i = 0; i < MonsterAISkill.AIItemGroupsCount; ++i)
            {
                // A negative check time disables a group. HP is passed as a percentage: HpRatio
                // 0.42 becomes 42. The timer restarts on every check, even when the result is null
                // or KEEP.
                if (MonsterAISkill.GetConditionCheckTime(i) >= 0 &&
                    _aiTimer[i].CurrentTime > MonsterAISkill.GetConditionCheckTime(i))
                {
                    _aiTimer[i].Restart();
                    MonsterAIResult result = MonsterAISkill.GetAI(i, HealthUI.HpRatio * 100);
                    if (result == null) continue;
                    if (result.Command != CommandType.KEEP)
                    {
                        this.MonsterSkillInfo = result.MonsterSkillInfo;
                        SkillNum = MonsterSkillInfo.No;
                        SubSkillNum = 0;
                        PauseAiTimer(i);
                        // Summon runs start, execute and end at once without entering
                        // SkillCasting; other skills go through the SkillCasting state. The first
                        // group that issues a non-KEEP command ends the scan.
                        if (result.MonsterSkillInfo.Name == "Summon")
                        {
                            this.GetComponent<SkillEvent>().Event_Skill_Start();
                            this.GetComponent<SkillEvent>().Event_Skill_Execute();
                            this.GetComponent<SkillEvent>().Event_Skill_End(0);
                        }
                        else
                        {
                            StateTransition(USType.SkillCasting, TransitionType.Change);
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void AddSkill(int skillnum, bool end)
    {
        if (MonsterAISkill != null)
        {
            // The ADD group must exist or the dictionary indexer throws. The current skill is
            // swapped in only for these events and restored afterwards, and End fires only when
            // end is true.
            MonsterSkillManager.SkillGroup addSkillGroup = MonsterAISkill.MonsterSkillInfos[CommandType.ADD];
            MonsterSkillInfo baseMonsterSkillInfo = this.MonsterSkillInfo;
            this.MonsterSkillInfo = addSkillGroup.MonsterSkillInfos[skillnum];
            this.GetComponent<SkillEvent>().Event_Skill_Start();
            this.GetComponent<SkillEvent>().Event_Skill_Execute();
            if( end )
            {
                this.GetComponent<SkillEvent>().Event_Skill_End(0);
            }
            this.MonsterSkillInfo = baseMonsterSkillInfo;
        }        
    }

    public void InitAiTimer()
    {
        if (MonsterAISkill != null)
        {
            for (int i = 0; i < MonsterAISkill.AIItemGroupsCount; ++i)
            {
                _aiTimer[i].Restart();
            }
        }
    }

    /// <summary>
    /// Locks the chosen group by pausing every other timer and storing the index for Update and
    /// ResumeAiTimer; MonsterAISkill must be set.
    /// </summary>
    public void PauseAiTimer(int index)
    {
        _curAITimerNum = index;
        for (int i = 0; i < MonsterAISkill.AIItemGroupsCount; ++i)
        {
            if (i != index)
            {
                _aiTimer[i].Pause();                
            }
        }
    }

    public void ResumeAiTimer()
    {
        // With no lock there is nothing to resume. The locked group restarts from zero, while the
        // others continue from where they paused.
        if (_curAITimerNum == -1) return;
        
        _aiTimer[_curAITimerNum].Restart();
        for (int i = 0; i < MonsterAISkill.AIItemGroupsCount; ++i)
        {
            if (i != _curAITimerNum)
            {
                _aiTimer[i].Continue();
            }
        }

        _curAITimerNum = -1;
    }
    
    public void InitAggro(Unit unit, float aggro)
    {
        // Appends without checking, so calling it twice for one unit gives two entries.
        AggroInfo aggroInfo = new AggroInfo();
        aggroInfo.Init();
        aggroInfo._unit = unit;
        aggroInfo.AddAggro(aggro);
        AggroInfos.Add(aggroInfo);
    }

    public void InitAggroInfo()
    {
        foreach(AggroInfo info in AggroInfos)
        {
            info._aggro = 0f;
        }
    }

    /// <summary>
    /// Overwrites the aggro of the first entry for this unit only; a unit with no entry is ignored,
    /// not added.
    /// </summary>
    public void InitAggroInfo(Unit unit, int aggro)
    {
        foreach (AggroInfo info in AggroInfos)
        {
            if(info._unit == unit)
            {
                info._aggro = aggro;
                return;
            }
        }
    }

	/// <summary>
	/// Returns the entry at index num, or the last entry when num is past the end. With 3 entries,
	/// num 1 gives index 1 and num 5 gives index 2; a negative num or an empty list gives null.
	/// After ChangeAggroTarget sorts, index is rank by aggro.
	/// </summary>
	public Unit SearchAggroTarget( int num )
	{
		for( int i = AggroInfos.Count - 1 ; i >= 0 ; --i )
		{
			if( i <= num )
			{
				return AggroInfos[i]._unit;
			}
		}
		return null;
	}

    public void AddBufferAggroInfo(Unit unit, float heal)
    {
        bool isNone = true;
        // Heal threat is the helper's role factor times heal, divided by a level term: at Level 10
        // the divisor is 10*1.5+10 = 25, so factor 2 and heal 50 give 4. Unlike AddAggro, every
        // matching entry is increased, not just the first.
        float value = MonsterAggroInfo.AddAggroToTargetHeler[unit.Role] * heal / (Level * 1.5f + 10);

        foreach (AggroInfo info in AggroInfos)
        {
            if (unit == info._unit)
            {
                info.AddAggro(value);
                isNone = false;
            }
        }

        if (isNone)
        {
            AggroInfo info = new AggroInfo();
            info.Init();
            info._unit = unit;
            info.AddAggro(value);
            AggroInfos.Add(info);
        }
    }

    public void AddSkillAggroInfo(Unit unit, float damage)
    {
        // Skill threat uses a factor of 1 with the same level divisor.
        float value = 1 * damage / (Level * 1.5f + 10);
        AddAggro(unit, value);
    }

    public void AddAttackAggroInfo(Unit unit, float damage)
    {        
        float value = MonsterAggroInfo.AddAggroToAttackedUnit[unit.Role] * damage / (Level * 1.5f + 10);
        AddAggro(unit, value);        
    }
    /// <summary>
    /// Adds to the first entry for the unit, or appends a new entry when the unit has none.
    /// </summary>
    void AddAggro(Unit unit, float aggro)
    {
        foreach (AggroInfo info in AggroInfos)
        {
            if (unit == info._unit)
            {
                info.AddAggro(aggro);
                return;
            }
        }

        AggroInfo newInfo = new AggroInfo();
        newInfo.Init();
        newInfo._unit = unit;
        newInfo.AddAggro(aggro);
        AggroInfos.Add(newInfo);
    }

    public bool ChangeAggroTarget()
    {
        // Evaluates only once the check timer has reached at least 1, and the timer restarts after
        // each evaluation.
        if (MonsterAggroInfo != null && 1 > _aggroCheckTimer.CurrentTime) { return false; }
            
        Unit newTarget;
        AggroInfo previousInfo = null;
        AggroInfo info;

        bool sameAggroFlag = true;
        float previous_aggro_Val = -1.0f;
        
        for (int i = AggroInfos.Count - 1; i >= 0; --i)
        {
            info = AggroInfos[i];
            // SubtractValue is added to every entry on each evaluation. sameAggroFlag stays true
            // only while each value matches the first positive value seen, and previousInfo
            // records the current target's entry.
            info._aggro += MonsterAggroInfo.SubtractValue;
            if (previous_aggro_Val <= 0.0f) { previous_aggro_Val = info._aggro; }
            else if (previous_aggro_Val != info._aggro) { sameAggroFlag = false; }
            
            if (info._unit == Target) previousInfo = info;
        }

        // Sorted in descending order, so index 0 holds the highest aggro.
        AggroInfos.Sort(delegate(AggroInfo info1, AggroInfo info2)
        {
            return info1._aggro > info2._aggro ? -1 : 1;
        });

        // When all values tie, one entry gets +0.1 and the list is re-sorted so that entry leads.
        if (sameAggroFlag && AggroInfos.Count > 0)
        {
            int rand = Random.Range(0, AggroInfos.Count - 1);
            AggroInfos[rand].AddAggro(0.1f);

            AggroInfos.Sort(delegate(AggroInfo info1, AggroInfo info2)
            {
                return info1._aggro > info2._aggro ? -1 : 1;
            });
        }

        _aggroCheckTimer.Restart();

        // Only the highest-ranked unit that is alive and not unbeatable is considered. If it is
        // already the target, the search stops. Otherwise it becomes the target only when the
        // current target has no entry or is exceeded by more than TriggerValue: with 10 against 16
        // and TriggerValue 5 the target switches, with 14 it does not.
        for (int i = 0; i < AggroInfos.Count; ++i)
        {
            newTarget = AggroInfos[i]._unit;
            if (newTarget != null && false == newTarget.Unbeatable && false == newTarget.IsDie())
            {
                if (Target != newTarget)
                {
                    if (previousInfo == null || AggroInfos[i]._aggro > previousInfo._aggro + MonsterAggroInfo.TriggerValue)
                    {
                        SetAttackTarget(newTarget);
                        return true;
                    }
                }
                break;
            }
        }

        return false;
    }

    public override bool AddDamage(Unit unit, float damage, DamageType type = DamageType.Normal)
    {
        // Aggro is added only when this unit survives and the attacker is known, using
        // RecentDamage rather than the raw damage argument. Each TransferAggro state redirects its
        // share, _rateValue times that damage, to its own _target instead of the attacker.
        bool dead = base.AddDamage(unit, damage, type);
		if( false == dead && null != unit )
		{
            List<IState<USType>> list = this.SearchState(USType.TransferAggro);

            if (list.Count > 0)
            {
                foreach (IState<USType> st in list)
                {
                    UnitTransferAggro s = (UnitTransferAggro)st;
                    AddAttackAggroInfo(s._target, s._rateValue * RecentDamage);
                }
            }
            else
            {
                AddAttackAggroInfo(unit, RecentDamage);
            }
		}

        return dead;
    }
}
