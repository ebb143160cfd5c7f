/*
 * Shared enums and one struct used across the game. They cover music and sound lists, store error
 * codes, game modes, item and party-skill attributes, save-data slot keys, network request steps,
 * classes, damage and attack kinds, languages, price and market codes, and command kinds. Most
 * enums take implicit values that start at 0 and rise by one. A trailing Max member therefore
 * equals the number of members before it.
 */
using UnityEngine;

public enum BGMList
{
    BGM_Menu = 0,
    BGM_Stage_1,
    BGM_Stage_2,
    BGM_Stage_3,
    BGM_Stage_4,
    BGM_Stage_5,
    BGM_Boss,
    BGM_Win,
    BGM_Lose,
    /// <summary>
    /// Equals 9, the count of tracks above it; SFX_Max below is 17 and the store error MAX is 5 by
    /// the same rule.
    /// </summary>
    BGM_Max,
}

public enum SFXList
{
    SFX_Move = 0,
    SFX_Select,
    SFX_Cancel,
    SFX_Impossible,
    SFX_Trade,
    SFX_Equip,
    SFX_Soket,
    SFX_LevelUp,
    SFX_Cheer,
    SFX_Success,
    SFX_Good,
    SFX_Bad,
    SFX_Fail,
    SFX_Buff_DR,
    SFX_Buff_Regeneration,
    SFX_Buff_DMG,
    SFX_DeBuff_DR,
    SFX_Get_Item,
    SFX_Max
}

//! StoreKit Error Values
public enum INAPP_ERROR
{
    SKErrorUnknown = 0,
    SKErrorClientInvalid,
    SKErrorPaymentCanceled,
    SKErrorPaymentInvalid,
    SKErrorPaymentNotAllowed,
    MAX,
}

public enum SkillType
{
    Skill_Character = 0,
    Skill_Party,
}

namespace Ralratia
{
    public enum GameType
    {
        Game_Type_Single = 0,
        Game_Type_Dungeon,
        Game_Type_PvP,
        Game_Type_Tutorial,
        Game_Type_Max
    }

    #region ItemType

    public enum ItemSlotType
    {
        Helmet = 0,
        Armor,
        Weapon,
        Shield,
        Accessary1,
        Accessary2,
    }

    public enum ItemGradeType
    {
        Normal = 0,
        Magic,
        Rare,
        Unique,
        Legendary
    }

    public enum ItemValue
    {
        RePairPrice = 0,
        InvenPrice,
        ContinuePrice,
        RebirthPrice,

        /// <summary>
        /// The blank line does not restart numbering, so CPIIndex is 4.
        /// </summary>
        CPIIndex,
    }

    public enum ItemEffectValueType
    {
        Percentage = 0,
        Value
    }

    public enum ItemEffectType
    {
        EXP = 0,
        Gold,
        CriticalRate,
        CriticalDMG,
        Vampire,
        Reflect,
        Evasion,
        Regeneration,
        DMG,
        DR,
        HP,
        Random,
        Null
    }

    #endregion

    #region SaveDB

    /// <summary>
    /// Members take implicit consecutive values, so inserting or reordering one shifts every later
    /// value and changes the meaning of any number already saved under the old order; the byte and
    /// string slot enums below work the same way.
    /// </summary>
    public enum GameSaveInt
    {
        Gold = 0,
        Cash,
        PlayTime_1,
        PlayTime_2,
        PlayTime_3,
        ConfirmTime,
        Last_Buy_Seq,
        Send_Buy_Seq,
        Send_Error_Code,
        Send_Sub_Error_Code,
        Send_Time_StatisInfo_1,
        Send_Time_StatisInfo_2,
        Tmp_1,
        Tmp_2,
        Tmp_3,
        Tmp_4,
        /// <summary>
        /// Max is 16, the number of integer slots; GameSaveByte.Max is also 16.
        /// </summary>
        Max
    }

    public enum GameSaveByte
    {
        BGM = 0,
        SFX,
        Speed,
        Vibration,
        Push,
        Next_Send_Time_StatisInfo_1,
        HardMode_1,
        HardMode_2,
        HardMode_3,
        Send_Buy_Result,
        Assessment,
        Next_Send_Time_StatisInfo_2,
        Version,
        Tmp_1,
        Tmp_2,
        Tmp_3,
        Max
    }

    public enum GameSaveString
    {
        UserID = 0,
        RalratiaID,
        PhoneNumber,
        AppStartTime,
        UUID,
        DeviceID,
        /// <summary>
        /// Max is 6, one past DeviceID.
        /// </summary>
        Max
    }

    #endregion

    #region Network

    public enum NetworkProcess
    {
        InitUserInfo = 0,
        CreateUserID,
        FailCreateUserID,
        RequsetCreateUserID,
        Cash,
        DayReward,
        DayRewardV2,
        Message,
        ExceptionMessage,
        GetRankingList,
        GetBuyItemList,
        BuyItem,
        BuyItem_Rebirth,
        ReqBuyItemAndroid,
        RegBuyItemAndroid,
        GetBuyItemListGB,
        BuyItemGB,
        BuyChargeConfirmSKT,
        BuyChargeConfirmLGT,
        CashIndex,
        GetMailList,
        GetMailDesc,
        EraseMail,
        GetMailDescConfirm,
        PutGameData,
        PutGameDataConfirm,
        GetGameData,
        GetGameDataConfirm,
        PutClassData,
        GetClassData,
        GetStage,
        GetPhase,
        StageCompetitionStart,
        StageCompetitionClear,
        GetPvPWeight,
        GetTicket,
        GetTicketConfirm,
        ItemRequest,
        ItemResult,
        GetMatchUser,
        RegMatchResult,
        GetGlMatchList,
        PutMatchUser,
        GetMatchUserConfirm,
        Tutorial,
        TutorialConnect,
        Statistics,
        CpiEquest,
        Get_Push,
        Set_Push,

        /// <summary>
        /// Close is 50, one past Set_Push at 49, so it also equals the number of request steps
        /// before it.
        /// </summary>
        Close
    }

    #endregion
}

namespace Ralratia
{
    public enum ClassType
    {
        None = 0,
        Knight,
        TempleKnight,
        Assassin,
        Barbarian,
        Archer,
        Hunter,
        Mage,
        Saint,

        /// <summary>
        /// All is 9, after None at 0 and the eight classes numbered 1 to 8.
        /// </summary>
        All
    }

    public enum PartySkillType
    {
        Gold = 0,
        Exp,
        Hp,
        DMG,
        DR,
    }

    public enum PartySkillValueType
    {
        Percentage = 0,
        Value
    }

    public enum PartyFriend_State
    {
        PartyFriend_SelectFriend = 0,
        PartyFriend_SelectParty,
        PartyFriend_Max,
    }

    public enum DamageType
    {
        Dot_Bleed = 0,
        Dot_Poison,
        Dot_Flame,

        /// <summary>
        /// The damage-over-time kinds take 0 to 2 and the kinds from Normal through Skill take 3 to
        /// 6.
        /// </summary>
        Normal,
        Soul_Shot,
        Critical,
        Skill,
    }

    public enum AttackType
    {
        Sword = 0,
        Magic,
        Shoot,
    }


    public enum Lengauge
    {
        KOR = 0,
        ENG,
        JAP,
        CHN,
        TWN
    }

    public enum BuyPriceType
    {
        Cash = 0,
        Gold
    }

    public enum Pid
    {
        /// <summary>
        /// Values start at 1, so a zero-initialized Pid holds no named member; Market below is
        /// numbered the same way.
        /// </summary>
        Plus = 1,
        Free = 2
    }

    public enum Market
    {
        SKT = 1,
        KT = 2,
        LGU = 3,
        APPLE = 4,
        ANDROID = 5
    }



    public enum CommandType
    {
        KEEP = 0,
        ADD,
        PASSIVE,
        SKILLGROUP1,
        SKILLGROUP2,
        SKILLGROUP3,
        SKILLGROUP4
    }

    public struct ExtraReward
    {
        public int ItemID;
        /// <summary>
        /// Being a byte, Rate ranges from 0 to 255.
        /// </summary>
        public byte Rate;
    }
}
