/*
 * AI for a PvP-side unit, layered on Unit. Awake points the inherited state machine at PvP states,
 * and three public checks then act on the unit. CheckEscape moves it away from nearby melee
 * attackers when its health is low. ChangeWeightTarget scores the player characters and picks an
 * attack target at most once per timer interval. CheckSkillAI fires the first ready skill whose
 * conditions hold. Each check returns true when it issued or kept an action. Skill numbers are
 * 1-based in the dictionaries and icons but 0-based in SkillNum and SetSkill.
 */
using UnityEngine;

using System.Collections.Generic;

public class UnitPvP : Unit
{
    /// <summary>
    /// Gates ChangeWeightTarget: a new weighing runs only once CurrentTime reaches 1, and each run
    /// restarts the timer.
    /// </summary>
    Timer ChangeTargetTimer = new Timer();

    /// <summary>
    /// Holds the escape thresholds and targeting weights, which CheckEscape and ChangeWeightTarget
    /// read without a null check, so it must be assigned before either runs.
    /// </summary>
    public Ralratia.PvPAITargeting AITargeting { get; set; }
    /// <summary>
    /// Keyed by the 1-based skill number that each skill icon also carries; AddSkill and
    /// CheckSkillAI index it directly, so a missing key throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, Ralratia.CharacterSkillInfo> CharacterSkillInfos { get; set; }
    /// <summary>
    /// Per-skill AI rules under the same keys, from which CheckSkillAI reads Basic_Condition and
    /// the PvPSkill_Condition list.
    /// </summary>
    public Dictionary<int, Ralratia.PvPSkillInfo> PvPSkillInfos { get; set; }

    public override void Awake()
    {
        // The base setup runs first, so the object type and state types set below replace any
        // values the base Awake gave them.
        base.Awake();

        ObjectType = Ralratia.UOBJ_Type.PvP;

        // Each state slot points at its PvP variant so the state machine drives this unit with PvP
        // idle, move, approach, stun, skill and dead behaviour, while disappear uses the shared
        // Etc variant.
        StateTypes.idleType = Ralratia.StateMachine.UnitIdleType.PvPIdle;
        StateTypes.moveType = Ralratia.StateMachine.UnitMoveType.PvPMove;
        StateTypes.approachType = Ralratia.StateMachine.UnitApproachType.PvPApproach;
        StateTypes.deBuff_StunType = Ralratia.StateMachine.UnitDeBuff_StunType.DeBuff_PvPStun;

        StateTypes.skillcastingType = Ralratia.StateMachine.UnitSkillCastingType.PvPSkillCasting;
        StateTypes.skillType = Ralratia.StateMachine.UnitSkillType.PvPSkill;
		StateTypes.skillReadyType = Ralratia.StateMachine.UnitSkillReadyType.PvPSkillReady;
        StateTypes.deadType = Ralratia.StateMachine.UnitDeadType.PvPDead;
        StateTypes.disappearType = Ralratia.StateMachine.UnitDisappearType.EtcDisappear;

        // Started here so that the first ChangeWeightTarget call can pass once the timer reaches
        // 1.
        ChangeTargetTimer.Start();
    }

    /// <summary>
    /// Sets the level of a known skill and runs its start and execute events immediately, outside
    /// the normal casting flow.
    /// </summary>
    public void AddSkill(int skillnum, int level)
    {
        Ralratia.CharacterSkillInfo skillinfo = CharacterSkillInfos[skillnum];

        skillinfo.SkillLV = level;
        // SkillEvent reads the 0-based SkillNum, so SkillNum is borrowed as skillnum - 1 for both
        // events and restored afterwards; for example, skillnum 3 runs both events with SkillNum
        // 2.
        int savedSkillNum = SkillNum;
        SkillNum = skillnum - 1;
        GetComponent<SkillEvent>().Event_Skill_Start();
        GetComponent<SkillEvent>().Event_Skill_Execute();
        SkillNum = savedSkillNum;
    }

    /// <summary>
    /// Decides whether this unit should flee melee attackers, returning true when it is already
    /// moving with threats near or has just been sent away.
    /// </summary>
    public bool CheckEscape()
    {
        Unit unit;
        float distance;

        byte attackSlot = 0;
        byte defenseSlot = 0;

        // Attackers are counted only while the health ratio is below Escape_Rate; at higher health
        // both counts stay 0 and the method returns false.
        if (HealthUI.HpRatio < AITargeting.Escape_Rate)
        {
            // Counts the Sword units in Slot that target this unit and stand closer than
            // Escape_Range, where indices 0 to 2 are attack slots and the rest defense slots; for
            // example, threats in slots 1 and 4 give attackSlot 1 and defenseSlot 1.
            for (int i = 0; i < Slot.Length; i++)
            {
                unit = Slot[i];
                if (unit == null || unit.Target != this ||
                    unit.AttType != Ralratia.AttackType.Sword)
                {
                    continue;
                }

                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);
                if (distance < AITargeting.Escape_Range)
                {
                    if (i < 3)
                    {
                        attackSlot++;
                    }
                    else
                    {
                        defenseSlot++;
                    }
                }
            }
        }

        // 이동 중일 경우
        if (CurrentState == Ralratia.StateMachine.USType.Move)
        {
            // 도망갈 필요가 없다면
            if (attackSlot == 0 && defenseSlot == 0)
            {
                // While already moving, no new move is issued, and the result only reports whether
                // threats are still close.
                return false;
            }
            
            return true;
        }


        // With more attack-slot threats it heads for the right limit and with more defense-slot
        // threats for the left, switching sides when already at that limit; a tie moves it
        // vertically.
        if (attackSlot != 0 || defenseSlot != 0)
        {
            // 공격 슬롯이 많은 쪽으로 빠져나간다.
            if (attackSlot > defenseSlot)
            {
                // For example, attackSlot 2, defenseSlot 1 and an x equal to LimitPosMaxX send the
                // unit to LimitPosMinX at its current y.
                if (Trans.localPosition.x >= GameManager.instance.LimitPosMaxX)
                {
                    // 왼쪽으로 간다
                    SetMove(GameManager.instance.LimitPosMinX, Trans.localPosition.y);
                }
                else
                {
                    // 오른쪽으로 간다
                    SetMove(GameManager.instance.LimitPosMaxX, Trans.localPosition.y);
                }
            }
            else if (attackSlot < defenseSlot)
            {
                // 공격 슬롯이 적은 쪽으로 빠져나간다.
                if (Trans.localPosition.x <= GameManager.instance.LimitPosMinX)
                {
                    // Mirror case: from the left limit it goes right, and otherwise it goes left.
                    SetMove(GameManager.instance.LimitPosMaxX, Trans.localPosition.y);
                }
                else
                {
                    SetMove(GameManager.instance.LimitPosMinX, Trans.localPosition.y);
                }
            }
            else // 수비유닛의 수가 동일하다면 아래 위로 수비진형을 만든다.
            {
                // On a tie, at or above half of -LimitPosMaxY it moves down to half the screen
                // height below zero, passing false as SetMove's third argument; otherwise it moves
                // up to LimitPosMaxY, keeping x.
                if (Trans.localPosition.y >= -GameManager.instance.LimitPosMaxY / 2f)
                {
                    SetMove(Trans.localPosition.x, -Ralratia.MultiResolution.instance.Height / 2f, false);
                }
                else
                {
                    SetMove(Trans.localPosition.x, GameManager.instance.LimitPosMaxY);
                }
            }

			// Every counted threat ends in a move order, so the result is true.
			return true;
        }

		return false;
    }
    /// <summary>
    /// Picks an attack target by weight at most once per timer interval, returning true only when
    /// the target changes.
    /// </summary>
    public bool ChangeWeightTarget()
    {
        if (ChangeTargetTimer.CurrentTime < 1f)
        {
            return false;
        }
        // Restarted before any decision, so even a call that keeps the same target waits for the
        // next interval.
        ChangeTargetTimer.Restart();
        
        Unit unit;

        int weight;
        int maxWeight;
        Unit maxUnit;
        float distance;

        // Healers skip the weighing and take LowestPvP from PvPGameManager, unless it is null or
        // already the target.
        if (Role == Ralratia.RoleType.Healer)
        {
            unit = PvPGameManager.instance.LowestPvP;
            if (unit != null && unit != Target)
            {
                SetAttackTarget(unit);
                return true;
            }
            return false;
        }

        // maxWeight starts at 0 and the compare is strict, so a unit needs a positive weight to be
        // picked, and on equal weights the earlier index wins.
        maxWeight = 0;
        maxUnit = null;

        // Only the first PartyCount entries of GameManager.instance.Characters are scored, and of
        // those only units whose ID has an entry in Weight_Class.
        for (int i = 0; i < MyInfo.instance.PartyCount; i++)
        {
            unit = GameManager.instance.Characters[i];
            
            weight = 0;

            // 각 클래스별 가중치
            if (AITargeting.Weight_Class.ContainsKey(unit.ID))
            {
                weight = AITargeting.Weight_Class[unit.ID];

                // 죽은 유닛은 제외
                if (unit.IsDie())
                {
                    // Dead units are dropped after their class weight is read, so they never reach
                    // the comparison.
                    continue;
                }

                // 누군가를 공격하고 있을 경우
                if (unit.Target != null)
                {
                    // 세인트를 공격하고 있을 경우 가중치
                    if (unit.Target.ID == Ralratia.ClassType.Saint)
                    {
                        // A unit already attacking a Saint or a Mage gets the matching protect
                        // bonus on top of its class weight, and a unit with no target gets
                        // neither.
                        weight += AITargeting.Weight_Protect_Saint;
                    }
                    // 메이지를 공격하고 있을 경우 가중치
                    else if (unit.Target.ID == Ralratia.ClassType.Mage)
                    {
                        weight += AITargeting.Weight_Protect_Mage;
                    }
                }

                // 근거리 공격일 경우
                if (AttType == Ralratia.AttackType.Sword)
                {
                    // Only a Sword attacker adds a distance term, Weight_Distance times distance
                    // over this unit's Speed truncated to int; for example, Weight_Distance 2,
                    // distance 300 and Speed 100 add 6.
                    distance = Vector2.Distance(CurPos2D, unit.CurPos2D);
                    weight += (int)(AITargeting.Weight_Distance * (distance / Speed));
                }

                // Missing health adds up to 100 after rounding; for example, HpRatio 0.25 gives
                // 0.75 * 100 + 0.5 = 75.5, which becomes 75.
                weight += (int)((1.0f - unit.HealthUI.HpRatio) * 100.0f + 0.5f);

                if (maxWeight < weight)
                {
                    maxWeight = weight;
                    maxUnit = unit;
                }
            }
        }

        // Returns false when no unit scored above 0 or when the best unit is already the target.
        if (maxUnit != null && maxUnit != Target)
        {
            SetAttackTarget(maxUnit);
            return true;
        }

		return false;
    }

    /// <summary>
    /// Tries to cast one ready skill whose conditions hold, firing at most one per call and
    /// returning true if it did.
    /// </summary>
    public bool CheckSkillAI()
    {
        // 누군가 조건에 맞는 스킬을 구사하고 있을 경우 해보지 않는다.
        if (PvPGameManager.instance.IsUseSkill)
        {
            return false;
        }

        Unit unit;
        Ralratia.PvPSkillInfo pvpSkillInfo;
        Ralratia.CharacterSkillInfo skillInfo;
        // This unit's skill icons are found by its Name, and each icon's SkillNum is the 1-based
        // key into both skill dictionaries.
        PvPSkill pvpSkill = PvPGameManager.instance.FindSkillIcon_PvP(Name);

        for (int i = 0; i < pvpSkill.SkillIcons.Count; i++)
        {
            int skillnum = pvpSkill.SkillIcons[i].SkillNum;

            // Inactive icons and icons still cooling down are skipped, and the order of SkillIcons
            // decides which ready skill is tried first.
            if (pvpSkill.SkillIcons[i].gameObject.active == false ||
                pvpSkill.SkillIcons[i].IsCoolTime == true)
            {
                continue;
            }

            pvpSkillInfo = PvPSkillInfos[skillnum];

            // Basic filter: an HP_Rate_Under skill is skipped while HpRatio is above its value and
            // an HP_Rate_Over skill while HpRatio is below it, and other basic types pass.
            if ((pvpSkillInfo.Basic_Condition == Ralratia.PvPSkill_Condition_Type.HP_Rate_Under
                && HealthUI.HpRatio > pvpSkillInfo.Basic_Condition_Value) ||
                (pvpSkillInfo.Basic_Condition == Ralratia.PvPSkill_Condition_Type.HP_Rate_Over
                && HealthUI.HpRatio < pvpSkillInfo.Basic_Condition_Value))
            {
                continue;
            }

            skillInfo = CharacterSkillInfos[skillnum];

            // 조건이 없다면 그냥 발동
            if (pvpSkillInfo.PvPSkill_Condition.Count <= 0)
            {
                // With no extra conditions the skill fires at once. Every firing path takes the
                // same three steps: SetSkill with the 0-based index, ResetCoolTime with the
                // 1-based number, then UseSkill on the manager.
                SetSkill(skillnum - 1); // 1 ~6까지의 번호니까 - 1
                pvpSkill.ResetCoolTime(skillnum);
                PvPGameManager.instance.UseSkill();               
                return true;
            }

            // Conditions are checked in list order and the first one that holds fires the skill,
            // so they act as alternatives rather than all being required.
            for (int j = 0; j < pvpSkillInfo.PvPSkill_Condition.Count; j++)
            {
                // Self conditions compare this unit's own HpRatio inclusively, and any other
                // condition type with a Self target never fires.
                if (pvpSkillInfo.PvPSkill_Condition[j].Target == Ralratia.PvPSkill_Target.Self)
                {
                    // 체력이 이상
                    if (pvpSkillInfo.PvPSkill_Condition[j].Condition == Ralratia.PvPSkill_Condition_Type.HP_Rate_Over)
                    {
                        if (HealthUI.HpRatio >= pvpSkillInfo.PvPSkill_Condition[j].Value)
                        {
                            SetSkill(skillnum - 1); // 1 ~6까지의 번호니까 - 1
                            pvpSkill.ResetCoolTime(skillnum);
                            PvPGameManager.instance.UseSkill();
                            return true;
                        }
                    }
                    // 체력이 이하
                    else if (pvpSkillInfo.PvPSkill_Condition[j].Condition == Ralratia.PvPSkill_Condition_Type.HP_Rate_Under)
                    {
                        if (HealthUI.HpRatio <= pvpSkillInfo.PvPSkill_Condition[j].Value)
                        {
                            SetSkill(skillnum - 1); // 1 ~6까지의 번호니까 - 1
                            pvpSkill.ResetCoolTime(skillnum);
                            PvPGameManager.instance.UseSkill();
                            return true;
                        }
                    }
                }
                else
                {
                    // Party conditions search the PvPs list and any other target searches the
                    // Characters list; a returned unit fires the skill.
                    if (pvpSkillInfo.PvPSkill_Condition[j].Target == Ralratia.PvPSkill_Target.Party)
                    {
                        unit = SearchPvP(pvpSkillInfo.PvPSkill_Condition[j].Condition,
                                                pvpSkillInfo.PvPSkill_Condition[j].Value,
                                                pvpSkillInfo.PvPSkill_Condition[j].Count,
                                                pvpSkillInfo.PvPSkill_Condition[j].Range);
                    }
                    else
                    {
                        unit = SearchCharacter(pvpSkillInfo.PvPSkill_Condition[j].Condition,
                                                pvpSkillInfo.PvPSkill_Condition[j].Value,
                                                pvpSkillInfo.PvPSkill_Condition[j].Count,
                                                pvpSkillInfo.PvPSkill_Condition[j].Range);
                    }

                    if (unit != null)
                    {
                        SetSkill(skillnum - 1); // 1 ~6까지의 번호니까 - 1
                        pvpSkill.ResetCoolTime(skillnum);
                        PvPGameManager.instance.UseSkill();
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a living unit from GameManager.instance.Characters that meets the condition, or null
    /// when none does.
    /// </summary>
    private Unit SearchCharacter(Ralratia.PvPSkill_Condition_Type type, int value, int count, float range)
    {
        // findCount carries across the whole loop, so with range above 0 the count-th qualifying
        // unit within range is returned; for example, count 2 passes over the first such unit and
        // returns the second.
        int findCount = 0;
        float distance = 0f;

        foreach (UnitCharacter unit in GameManager.instance.Characters)
        {
            if (unit.IsDie()) continue;

            switch (type)
            {
                // HP tests are inclusive, and when range is 0 or less, count is ignored and the
                // first unit passing the HP test is returned.
                case Ralratia.PvPSkill_Condition_Type.HP_Rate_Over:
                    {
                        if (unit.HealthUI.HpRatio >= value)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.HP_Rate_Under:
                    {
                        if (unit.HealthUI.HpRatio <= value)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                // Near needs a positive range, and with range 0 or less it never matches.
                case Ralratia.PvPSkill_Condition_Type.Near:
                    {
                        if (range > 0)
                        {
                            distance = 0f;
                            distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                            if (distance <= range)
                            {
                                findCount++;
                                if (findCount >= count)
                                {
                                    return unit;
                                }
                            }
                        }
                    }
                    break;
                // Target_Saint and Target_Mage check whom each unit is attacking, with the same
                // range and count rule as the HP cases.
                case Ralratia.PvPSkill_Condition_Type.Target_Saint:
                    {
                        if (unit.Target != null &&
                            unit.Target.ID == Ralratia.ClassType.Saint)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.Target_Mage:
                    {
                        if (unit.Target != null &&
                            unit.Target.ID == Ralratia.ClassType.Mage)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                // Saint returns the first living Saint, regardless of range and count.
                case Ralratia.PvPSkill_Condition_Type.Saint:
                    {
                        if (unit.ID == Ralratia.ClassType.Saint)
                        {
                            return unit;
                        }
                    }
                    break;
                // Ranked types return the manager's cached unit as soon as the loop meets any
                // living unit, ignoring range and count; if all are dead, the method returns null.
                case Ralratia.PvPSkill_Condition_Type.Strongest:
                    {
                        return GameManager.instance.StrongestCharacter;
                    }
                case Ralratia.PvPSkill_Condition_Type.Highest:
                    {
                        return GameManager.instance.HighestCharacter;
                    }
                case Ralratia.PvPSkill_Condition_Type.Lowest:
                    {
                        return GameManager.instance.LowestCharacter;
                    }
                case Ralratia.PvPSkill_Condition_Type.Fastest:
                    {
                        return GameManager.instance.FastestCharacter;
                    }
            }
        }

        // Reached when no living unit matched or the list is empty.
        return null;
    }

    /// <summary>
    /// Runs the same search as SearchCharacter over GameManager.instance.PvPs.
    /// </summary>
    private Unit SearchPvP(Ralratia.PvPSkill_Condition_Type type, int value, int count, float range)
    {
        int findCount = 0;
        float distance = 0f;

        List<Ralratia.StateMachine.IState<Ralratia.StateMachine.USType>> states;

        foreach (UnitPvP unit in GameManager.instance.PvPs)
        {
            if (unit.IsDie()) continue;

            switch (type)
            {
                case Ralratia.PvPSkill_Condition_Type.HP_Rate_Over:
                    {
                        if (unit.HealthUI.HpRatio >= value)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.HP_Rate_Under:
                    {
                        if (unit.HealthUI.HpRatio <= value)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.Near:
                    {
                        if (range > 0)
                        {
                            distance = 0f;
                            distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                            if (distance <= range)
                            {
                                findCount++;
                                if (findCount >= count)
                                {
                                    return unit;
                                }
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.Target_Saint:
                    {
                        // These Target cases first ask SearchState on this unit for Stun and
                        // KnockDown states; if either is present, break leaves the switch for this
                        // entry, so while this unit has one of them these cases cannot match.
                        states = SearchState(Ralratia.StateMachine.USType.DeBuff_Stun);
                        if (states.Count > 0) break;
                        states = SearchState(Ralratia.StateMachine.USType.DeBuff_KnockDown);
                        if (states.Count > 0) break;

                        if (unit.Target != null &&
                            unit.Target.ID == Ralratia.ClassType.Saint)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.Target_Mage:
                    {
                        states = SearchState(Ralratia.StateMachine.USType.DeBuff_Stun);
                        if (states.Count > 0) break;
                        states = SearchState(Ralratia.StateMachine.USType.DeBuff_KnockDown);
                        if (states.Count > 0) break;


                        if (unit.Target != null &&
                            unit.Target.ID == Ralratia.ClassType.Mage)
                        {
                            if (range > 0)
                            {
                                distance = 0f;
                                distance = Vector2.Distance(CurPos2D, unit.CurPos2D);

                                if (distance <= range)
                                {
                                    findCount++;
                                    if (findCount >= count)
                                    {
                                        return unit;
                                    }
                                }
                            }
                            else
                            {
                                return unit;
                            }
                        }
                    }
                    break;
                case Ralratia.PvPSkill_Condition_Type.Saint:
                    {
                        if (unit.ID == Ralratia.ClassType.Saint)
                        {
                            return unit;
                        }
                    }
                    break;
                // Ranked types take their answer from PvPGameManager's cached Strongest, Highest,
                // Lowest and Fastest PvP units.
                case Ralratia.PvPSkill_Condition_Type.Strongest:
                    {
                        return PvPGameManager.instance.StrongestPvP;
                    }
                case Ralratia.PvPSkill_Condition_Type.Highest:
                    {
                        return PvPGameManager.instance.HighestPvP;
                    }
                case Ralratia.PvPSkill_Condition_Type.Lowest:
                    {
                        return PvPGameManager.instance.LowestPvP;
                    }
                case Ralratia.PvPSkill_Condition_Type.Fastest:
                    {
                        return PvPGameManager.instance.FastestPvP;
                    }
            }
        }

        return null;
    }
}
