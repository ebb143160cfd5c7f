/*
 * Player-character unit. Awake selects character-specific state types before the base setup runs.
 * AddSkill fires one skill from the CharacterSkillInfos table at a given level, outside the unit's
 * normal skill selection.
 */
using System.Collections.Generic;

using UnityEngine;

using Ralratia;
using Ralratia.StateMachine;

public class UnitCharacter : Unit
{
	public Dictionary<int, CharacterSkillInfo> CharacterSkillInfos { get; set; }

    public override void Awake()
    {
        //base.Awake() 전에 ObjectType이 셋팅되어 있어야함.
        this.ObjectType = UOBJ_Type.Character;

        /** ---------------- StateTypes 셋팅 시작 : 대부분 Unit에서 상속받아 구현 ---------------- */
        this.StateTypes.idleType                = UnitIdleType.CharacterIdle;
        this.StateTypes.moveType                = UnitMoveType.CharacterMove;
        this.StateTypes.approachType            = UnitApproachType.CharacterApproach;
        this.StateTypes.deBuff_StunType         = UnitDeBuff_StunType.DeBuff_CharacterStun;
        this.StateTypes.skillcastingType        = UnitSkillCastingType.CharacterSkillCasting;
        this.StateTypes.skillType               = UnitSkillType.CharacterSkill;
        this.StateTypes.skillReadyType          = UnitSkillReadyType.CharacterSkillReady;
        this.StateTypes.deadType                = UnitDeadType.CharacterDead;
        this.StateTypes.disappearType           = UnitDisappearType.EtcDisappear;
        /** ---------------- StateTypes 셋팅 끝 ---------------- */

        base.Awake();
    }

    /// <summary>
    /// The skill number must exist in CharacterSkillInfos or the indexer throws. The level is
    /// written to the stored entry itself, so it persists after the call.
    /// </summary>
    public void AddSkill(int skillnum, int level)
    {
        CharacterSkillInfo skillInfo = CharacterSkillInfos[skillnum];

        skillInfo.SkillLV = level;

        int baseSkillNum = SkillNum;
        // SkillNum is offset by one (skill 3 runs as SkillNum 2) only for the Start and Execute
        // events, then restored; no End event is raised here.
        SkillNum = skillnum - 1;
        this.GetComponent<SkillEvent>().Event_Skill_Start();
        this.GetComponent<SkillEvent>().Event_Skill_Execute();
        SkillNum = baseSkillNum;
    }
}
