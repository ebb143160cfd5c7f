/*
 * Holds one playable character's base stats, level, experience, six equipment slots and learned
 * skills, and derives combat values from them. Each derived stat getter walks every filled slot
 * each time it is read, adding item effect data (and for some stats magic stone values) on top of
 * level-scaled base values, so nothing is cached and results follow slot changes at once. Raising
 * the level through CurrentLevel, directly or through AddExp, grants skills listed by
 * CharacterSkillManager, so ID must be set and that manager available first. The instance
 * accessors fetch an object from CharacterManager by Name and push face offsets, texture positions
 * and equipped-item textures into its Costume before returning it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia
{
    /// <summary>
    /// Character class.
    /// It's define a character's status and equipment.
    /// </summary>    
    public class Character
    {
        #region [1]Test
        /// <summary>
        /// Experience carried toward the next level; AddExp subtracts each level's cost from it, so
        /// it holds only the remainder past the last level gained.
        /// </summary>
        public int Exp { get; set; }
        /// <summary>
        /// Backing value for CurrentLevel; writing it directly skips the 99 cap and the skill
        /// grants done by the property setter.
        /// </summary>
        public int _currentLevel;
        #endregion [1]Test

        # region [2]Private FIelds

        //Equip Item
        private Dictionary<ItemSlotType, EquipItem.EquipPartType> _itemConstaints = new Dictionary<ItemSlotType, EquipItem.EquipPartType>();
        /// <summary>
        /// Equipped item per slot; the constructor inserts all six keys with null, so an empty slot
        /// reads as null and the stat getters skip it rather than the indexer throwing.
        /// </summary>
        private Dictionary<ItemSlotType, EquipItem> _itemSlots = new Dictionary<ItemSlotType, EquipItem>();                         
        /// <summary>
        /// Critical damage multiplier before equipment; the CriticalDMG getter turns it into a
        /// damage amount, so only this field holds the raw multiplier.
        /// </summary>
        private float _criticalDMG;
        /// <summary>
        /// Critical rate before equipment effects and magic stone bonuses are added by the
        /// CriticalRate getter.
        /// </summary>
        private int _criticalRate;
        private float _attTime;
        private float _moveSpd;
        /// <summary>
        /// Learned skills keyed by skill number, which the CurrentLevel setter counts from 1; each
        /// entry holds an enchant level and whether the skill is usable.
        /// </summary>
        public Dictionary<int, SkillGetInfo> _SkillList = new Dictionary<int, SkillGetInfo>();
        #endregion [2]Private FIelds

        /// <summary>
        /// Starts at level 0 with no experience, an empty ExpInfo table and Locked set, so
        /// CurrentExpInfo throws until ExpInfo is filled.
        /// </summary>
        public Character()
        {
            ExpInfo = new List<int>();
            Exp = 0;
            Locked = true;

            // Both accessory slots accept the same part type, so CheckSlotMatch lets an accessory
            // go into either one.
            _itemConstaints.Add(ItemSlotType.Helmet, EquipItem.EquipPartType.Helmet);
            _itemConstaints.Add(ItemSlotType.Armor, EquipItem.EquipPartType.Armor);
            _itemConstaints.Add(ItemSlotType.Shield, EquipItem.EquipPartType.Shield);
            _itemConstaints.Add(ItemSlotType.Weapon, EquipItem.EquipPartType.Weapon);
            _itemConstaints.Add(ItemSlotType.Accessary1, EquipItem.EquipPartType.Accessary);
            _itemConstaints.Add(ItemSlotType.Accessary2, EquipItem.EquipPartType.Accessary);

            // Seeding every slot key with null lets GetSlotItem, SetSlotItem, ChangeSlotItem and
            // RemoveSlotItem index these six slots without a KeyNotFoundException.
            _itemSlots.Add(ItemSlotType.Helmet, null);
            _itemSlots.Add(ItemSlotType.Armor, null);
            _itemSlots.Add(ItemSlotType.Shield, null);
            _itemSlots.Add(ItemSlotType.Weapon, null);
            _itemSlots.Add(ItemSlotType.Accessary1, null);
            _itemSlots.Add(ItemSlotType.Accessary2, null);
        }

        # region [3]Public Fields
        /// <summary>
        /// Character ID
        /// setting at the first time
        /// </summary>
        public ClassType ID { get; set; }

        /// <summary>
        /// Name
        /// setting at the first time
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name_CN
        /// </summary>
        public string NameCN { get; set; }

        /// <summary>
        /// Role of character
        /// </summary>
        public RoleType Role { get; set; }

        /// <summary>
        /// Attack Action type of character
        /// </summary>
        public AttackType AttType { get; set; }

        /// <summary>
        /// Can use shield?
        /// </summary>
        public bool UsableShield { get; set; }

        /// <summary>
        /// character initial state
        /// </summary>
        public bool Initial { get; set; }

        /// <summary>
        /// character's current Level;
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
            // Setting the level also grants skills, so ID must be set and
            // CharacterSkillManager.instance must exist before the first assignment.
            set
            {
                _currentLevel = value;
                // Only the upper bound is enforced: a value above 99 is stored as 99 before the
                // skill checks run, so they use the capped level, while negative values pass
                // through unchanged.
                if (_currentLevel > 99)
                    _currentLevel = 99;

                // Skill numbers run from 1 to the count for this ID; the count is read again on
                // each pass of the loop.
                for (int i = 0; i < CharacterSkillManager.instance.GetSkillCount(ID); i++)
                {
                    CharacterSkillInfo charSkill = CharacterSkillManager.instance.GetCharacterSkill(ID, i + 1);
                    // Skills of type Add are never granted here, only the other types.
                    if (charSkill.Type != CharacterSkillInfo.SkillType.Add)
                    {
                        // The +1 matches the stat formulas, which use CurrentLevel + 1: at
                        // CurrentLevel 29 a skill with UsableLV 30 qualifies. The FindSkill check
                        // keeps Dictionary.Add in AddSkill from throwing on a skill already owned.
                        if (charSkill.UsableLV <= _currentLevel + 1 && !FindSkill(i + 1))
                        {
                            //최초 획득인지 체크
                            bool bCheckFirst = charSkill.UsableLV == 1 || charSkill.UsableLV == 30 ? true : false;
                            // Only skills unlocked at level 1 or 30 start usable; any other newly
                            // granted skill is added with Useable false until SetSkillUseable
                            // changes it.
                            AddSkill(i + 1, bCheckFirst);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Character's health point
        /// BaseHP + _CON * CON * currentLevel
        /// </summary>
        public int BaseHP { get; set; }
        /// <summary>
        /// Level-scaled base HP plus HP effects from all filled slots. Percentage effects scale the
        /// total reached so far, rounded to nearest: with BaseHP 100, CON 2, ConFactor 1.5 and
        /// CurrentLevel 9 the base is 100 + (int)(2 * 1.5 * 10) = 130, and a 10% effect adds
        /// (int)(13 + 0.5) = 13 for 143. Because each percentage applies to the running total, the
        /// order of slots and effects changes the result.
        /// </summary>
        public int HP
        {
            get
            {
                int hp = 0;
                // Same formula as GetHP(CurrentLevel); the float product is truncated before
                // BaseHP is added.
                hp = BaseHP + (int)(CON * ConFactor * (CurrentLevel + 1));
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.HP)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    hp += (int)((hp * (kv.Value.EffectDatas[i].EffectValue / 100f)) + 0.5f);
                                }
                                else
                                {
                                    hp += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                    }
                }
                return hp;
            }
        }

        /// <summary>
        /// Character's Defence Point
        /// BaseDP + _DEF * DEF * currentLevel
        /// </summary>
        public int BaseDP { get; set; }
        /// <summary>
        /// Built like HP from DEF and DefFactor, but after its DR effects each filled slot also
        /// adds the item's own DR value.
        /// </summary>
        public int DR
        {
            get
            {
                int dr = 0;
                dr = BaseDP + (int)(DEF * DefFactor * (CurrentLevel + 1));
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.DR)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {

                                    dr += (int)((dr * (kv.Value.EffectDatas[i].EffectValue / 100f)) + 0.5f);
                                }
                                else
                                {
                                    dr += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                        // Added after this item's effects, so this item's percentage DR effects
                        // don't scale its own flat DR, while percentage effects on slots iterated
                        // later do.
                        dr += kv.Value.DR;
                    }
                }
                return dr;
            }
        }

        /// <summary>
        /// Character's Attack Point
        /// BaseAP + _ATT * ATT * currentLevel
        /// </summary>
        public int BaseAP { get; set; }
        /// <summary>
        /// Same shape as DR using ATT and AttFactor, with each item's own DMG added after its
        /// effects; CriticalDMG and so every critical hit amount is derived from this value.
        /// </summary>
        public int DMG
        {
            get
            {
                int ap = 0;
                ap = BaseAP + (int)(ATT * AttFactor * (CurrentLevel + 1));
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.DMG)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    ap += (int)((ap * (kv.Value.EffectDatas[i].EffectValue / 100f)) + 0.5f);
                                }
                                else
                                {
                                    ap += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                        ap += kv.Value.DMG;
                    }
                }
                return ap;
            }
        }

        /// <summary>
        /// Character's Constitution
        /// 체력 증감 상수
        /// </summary>
        public float CON { get; set; }

        /// <summary>
        /// Character's Defence
        /// 방어력 증감 상수
        /// </summary>
        public float DEF { get; set; }

        /// <summary>
        /// Character's Attack
        /// 공격력 증감 상수
        /// </summary>
        public float ATT { get; set; }

        /// <summary>
        /// The getter returns a damage amount, while the setter stores a multiplier, so reading and
        /// writing back changes the value; Copy passes the field, not this getter, so the copy
        /// receives the multiplier. Percentage effects add EffectValue / 100 to the multiplier and
        /// flat effects add the whole value: a base of 1.5 with a 20% effect gives 1.7, and DMG 143
        /// then gives (int)(243.1 + 0.5) = 243.
        /// </summary>
        public float CriticalDMG
        {
            get
            {
                float critPer = _criticalDMG;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.CriticalDMG)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    critPer += (kv.Value.EffectDatas[i].EffectValue / 100f);
                                }
                                else
                                {
                                    critPer += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                    }
                }
                // Rounded to nearest by adding 0.5 before the int cast, which holds for
                // non-negative products.
                int dmg = (int)((DMG * critPer) + 0.5f);
                return dmg;
            }
            set
            {
                _criticalDMG = value;
            }
        }

        /// <summary>
        /// Base rate plus CriticalRate effects, plus the CriticalRate of each magic stone in the
        /// first MsSlot entries of every equipped item's MagicStoneSlots; empty stone entries are
        /// skipped.
        /// </summary>
        public int CriticalRate
        {
            get
            {
                int crit = _criticalRate;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.CriticalRate)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    crit += (int)((kv.Value.EffectDatas[i].EffectValue / 100f) + 0.5f);
                                }
                                else
                                {
                                    crit += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }

                        // MagicStoneSlots must hold at least MsSlot entries, or this indexing
                        // throws.
                        for (int i = 0; i < kv.Value.MsSlot; i++)
                        {
                            if (kv.Value.MagicStoneSlots[i] != null)
                            {
                                crit += kv.Value.MagicStoneSlots[i].CriticalRate;
                            }
                        }
                    }
                }
                return crit;
            }
            set
            {
                _criticalRate = value;
            }
        }

        /// <summary>
        /// Sum of EXP effects over filled slots, starting from zero; a percentage effect of 10
        /// contributes 0.1 while a flat effect of 10 contributes 10, both into the same total.
        /// </summary>
        public float EXPBonus
        {
            get
            {
                float exp = 0f;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.EXP)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    exp += (kv.Value.EffectDatas[i].EffectValue / 100f);
                                }
                                else
                                {
                                    exp += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                    }
                }
                return exp;
            }
        }

        /// <summary>
        /// Summed the same way as EXPBonus, from Gold effects.
        /// </summary>
        public float GoldBonus
        {
            get
            {
                float gold = 0f;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.Gold)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    gold += (kv.Value.EffectDatas[i].EffectValue / 100f);
                                }
                                else
                                {
                                    gold += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                    }
                }
                return gold;
            }
        }

        /// <summary>
        /// Percentage effects are taken of the full HP, equipment included, so each one runs the HP
        /// getter and its slot loop again: with HP 143 a 5% effect adds (int)(7.15 + 0.5) = 7. Flat
        /// effects add their value directly.
        /// </summary>
        public int Regeneration
        {
            get
            {
                int reg = 0;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.Regeneration)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    reg += (int)((HP * (kv.Value.EffectDatas[i].EffectValue / 100f)) + 0.5f);
                                }
                                else
                                {
                                    reg += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                    }
                }
                return reg;
            }
        }

        /// <summary>
        /// Starts at zero, so a percentage effect only grows evasion already gathered from effects
        /// earlier in the loop; each item's magic stone EvasionRate values are added after that
        /// item's effects.
        /// </summary>
        public int EvasionRate
        {
            get
            {
                int evasion = 0;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.Evasion)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    evasion += (int)((evasion * (kv.Value.EffectDatas[i].EffectValue / 100f)) + 0.5f);
                                }
                                else
                                {
                                    evasion += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }

                        for (int i = 0; i < kv.Value.MsSlot; i++)
                        {
                            if (kv.Value.MagicStoneSlots[i] != null)
                            {
                                evasion += kv.Value.MagicStoneSlots[i].EvasionRate;
                            }
                        }
                    }
                }
                return evasion;
            }
        }

        /// <summary>
        /// Percentage effects use integer arithmetic on the running total, truncating: 15 * 10 /
        /// 100 = 1. Magic stones add their VampireVal after each item's effects.
        /// </summary>
        public int VampireVal
        {
            get
            {
                int vampire = 0;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.Vampire)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    vampire += (vampire * kv.Value.EffectDatas[i].EffectValue / 100);
                                }
                                else
                                {
                                    vampire += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }

                        for (int i = 0; i < kv.Value.MsSlot; i++)
                        {
                            if (kv.Value.MagicStoneSlots[i] != null)
                            {
                                vampire += kv.Value.MagicStoneSlots[i].VampireVal;
                            }
                        }
                    }
                }
                return vampire;
            }
        }

        /// <summary>
        /// Summed like EXPBonus from Reflect effects, with percentages entering as fractions of
        /// 100.
        /// </summary>
        public float ReflectVal
        {
            get
            {
                float reflect = 0;
                foreach (KeyValuePair<ItemSlotType, EquipItem> kv in _itemSlots)
                {
                    if (kv.Value != null)
                    {
                        for (int i = 0; i < kv.Value.EffectDatas.Length; i++)
                        {
                            if (kv.Value.EffectDatas[i].EffectType == ItemEffectType.Reflect)
                            {
                                if (kv.Value.EffectDatas[i].EffectValueType == ItemEffectValueType.Percentage)
                                {
                                    reflect += kv.Value.EffectDatas[i].EffectValue / 100f;
                                }
                                else
                                {
                                    reflect += kv.Value.EffectDatas[i].EffectValue;
                                }
                            }
                        }
                    }
                }
                return reflect;
            }
        }

        public float AttTime
        {
            get
            {
                return _attTime;
            }
            set
            {
                _attTime = value;
            }
        }

        public int AttRange { get; set; }

        public int DamageRange { get; set; }

        public float MoveSpd
        {
            get
            {
                return _moveSpd;
            }
            set
            {
                _moveSpd = value;
            }
        }

        public int Insight { get; set; }

        /// <summary>
        /// Scale applied together with CON per level in HP and GetHP; DefFactor and AttFactor play
        /// the same part for DR, GetDR, DMG and GetDMG.
        /// </summary>
        public float ConFactor { get; set; }

        public float DefFactor { get; set; }

        public float AttFactor { get; set; }

        public string Script { get; set; }

        /// <summary>
        /// Multi-line dump of the base stats. CriticalRate is read through its getter, so it
        /// includes equipment and magic stone bonuses, while AttTime and MoveSpd come from their
        /// fields; NameCN, CriticalDMG, level and Exp are not listed.
        /// </summary>
        public string DebugString
        {
            get
            {
                string dbgText;
                dbgText = string.Format("\nID = {0}\n" +
                    "Name = {1}\n" +
                    "Role = {2}\n" +
                    "AttType = {3}\n" +
                    "UsableShield = {4}\n" +
                    "Initial = {5}\n" +
                    "BaseHP = {6}\n" +
                    "BaseDP = {7}\n" +
                    "BaseAP = {8}\n" +
                    "CON = {9}\n" +
                    "DEF = {10}\n" +
                    "ATT = {11}\n" +
                    "CriticalRate = {12}\n" +
                    "AttTime = {13}\n" +
                    "AttRange = {14}\n" +
                    "DamageRange = {15}\n" +
                    "MoveSpd = {16}\n" +
                    "Insight = {17}\n" +
                    "ConFactor = {18}\n" +
                    "DefFactor = {19}\n" +
                    "AttFactor = {20}\n" +
                    "Script = {21}\n",
                    ID,
                    Name,
                    Role,
                    AttType,
                    UsableShield,
                    Initial,
                    BaseHP,
                    BaseDP,
                    BaseAP,
                    CON,
                    DEF,
                    ATT,
                    CriticalRate,
                    _attTime,
                    AttRange,
                    DamageRange,
                    _moveSpd,
                    Insight,
                    ConFactor,
                    DefFactor,
                    AttFactor,
                    Script);

                return dbgText;
            }
        }
        #endregion [3]Public Fields

        #region [4]Lockstep Properties

        /// <summary>
        /// Experience needed to leave each level, indexed by CurrentLevel; AddExp walks it from the
        /// current level onward. Copy shares this list with the copy rather than duplicating it.
        /// </summary>
        public List<int> ExpInfo { get; set; }

        public int CurrentExpInfo
        {
            // Throws ArgumentOutOfRangeException when CurrentLevel is not a valid index into
            // ExpInfo, including while the list is still empty.
            get { return ExpInfo[CurrentLevel]; }
        }

        /// <summary>
        /// 잠금 설정
        /// 출격전 캐릭터 선택 화면에서 사용
        /// </summary>
        public bool Locked { get; set; }

        public bool Friend { get; set; }

        public Vector2 FaceBlinkOffset { get; set; }
        public Vector2 FaceAttackOffset { get; set; }
        public Vector2 FaceDamageOffset { get; set; }
        public Vector2 FaceDieOffset { get; set; }

        public Vector2 HelmetTexPos { get; set; }
        public Vector2 ArmorTexPos { get; set; }
        public Vector2 WeaponTexPos { get; set; }
        public Vector2 ShieldTexPos { get; set; }



        private string HelmetCache { get; set; }

        private string ArmorCache { get; set; }

        private string WeaponCache { get; set; }

        private string ShieldCache { get; set; }


        #endregion [4]Lockstep Properties

        #region [5]Accessor

        /// <summary>
        /// 캐릭터 프리팹 가져오기
        /// </summary>
        public UnitCharacter CharacterInstance
        {
            // Fetches the battle object for this Name, copies face offsets and texture positions
            // into its child Costume, applies equipped textures, then returns its UnitCharacter.
            // Every read repeats these steps; if no Costume is found in the children,
            // GetComponentInChildren gives null and the next line throws.
            get
            {
                GameObject go = CharacterManager.instance.GetUnitCharacterInstance(Name);

                Costume costume = go.GetComponentInChildren<Costume>();
                costume.FaceBlinkOffset = FaceBlinkOffset;
                costume.FaceAttackOffset = FaceAttackOffset;
                costume.FaceDamageOffset = FaceDamageOffset;
                costume.FaceDieOffset = FaceDieOffset;

                // Texture positions are set before ApplyCostume, which calls costume.Apply() last,
                // so Apply sees both the positions and any new textures.
                costume.Helmet._texPos = HelmetTexPos;
                costume.Armor._texPos = ArmorTexPos;
                costume.Weapon._texPos = WeaponTexPos;
                costume.Shield._texPos = ShieldTexPos;

                ApplyCostume(costume);

                // GetComponent returns null if the object carries no UnitCharacter, and that null
                // is returned to the caller.
                UnitCharacter component = go.GetComponent<UnitCharacter>();
                return component;
            }
        }

        /// <summary>
        /// Same setup as CharacterInstance on the UI object for this Name, returning the GameObject
        /// itself.
        /// </summary>
        public GameObject UICharacterInstance
        {
            get
            {
                GameObject go = CharacterManager.instance.GetUICharacterInstance(Name);

                Costume costume = go.GetComponentInChildren<Costume>();
                costume.FaceBlinkOffset = FaceBlinkOffset;
                costume.FaceAttackOffset = FaceAttackOffset;
                costume.FaceDamageOffset = FaceDamageOffset;
                costume.FaceDieOffset = FaceDieOffset;


                costume.Helmet._texPos = HelmetTexPos;
                costume.Armor._texPos = ArmorTexPos;
                costume.Weapon._texPos = WeaponTexPos;
                costume.Shield._texPos = ShieldTexPos;

               ApplyCostume(costume);

                return go;
            }
        }

        /// <summary>
        /// Same setup on the user object for this Name, returning its UnitPvP component.
        /// </summary>
        public UnitPvP UserInstance
        {
            get
            {
                GameObject go = CharacterManager.instance.GetUnitUserInstance(Name);
                Costume costume = go.GetComponentInChildren<Costume>();
                costume.FaceBlinkOffset = FaceBlinkOffset;
                costume.FaceAttackOffset = FaceAttackOffset;
                costume.FaceDamageOffset = FaceDamageOffset;
                costume.FaceDieOffset = FaceDieOffset;


                costume.Helmet._texPos = HelmetTexPos;
                costume.Armor._texPos = ArmorTexPos;
                costume.Weapon._texPos = WeaponTexPos;
                costume.Shield._texPos = ShieldTexPos;

                ApplyCostume(costume);

                UnitPvP component = go.GetComponent<UnitPvP>();
                return component;
            }
        }

        /// <summary>
        /// Same setup on the UI user object for this Name, returning the GameObject.
        /// </summary>
        public GameObject UIUserInstance
        {
            get
            {
                GameObject go = CharacterManager.instance.GetUIUserInstance(Name);

                Costume costume = go.GetComponentInChildren<Costume>();
                costume.FaceBlinkOffset = FaceBlinkOffset;
                costume.FaceAttackOffset = FaceAttackOffset;
                costume.FaceDamageOffset = FaceDamageOffset;
                costume.FaceDieOffset = FaceDieOffset;


                costume.Helmet._texPos = HelmetTexPos;
                costume.Armor._texPos = ArmorTexPos;
                costume.Weapon._texPos = WeaponTexPos;
                costume.Shield._texPos = ShieldTexPos;

                ApplyCostume(costume);

                return go;
            }
        }

        /// <summary>
        /// Same setup on the friend object for this Name, returning its UnitCharacter component.
        /// </summary>
        public UnitCharacter FriendInstance
        {
            get
            {
                GameObject go = CharacterManager.instance.GetUnitFriendInstance(Name);

                Costume costume = go.GetComponentInChildren<Costume>();
                costume.FaceBlinkOffset = FaceBlinkOffset;
                costume.FaceAttackOffset = FaceAttackOffset;
                costume.FaceDamageOffset = FaceDamageOffset;
                costume.FaceDieOffset = FaceDieOffset;

                costume.Helmet._texPos = HelmetTexPos;
                costume.Armor._texPos = ArmorTexPos;
                costume.Weapon._texPos = WeaponTexPos;
                costume.Shield._texPos = ShieldTexPos;


                ApplyCostume(costume);

                UnitCharacter component = go.GetComponent<UnitCharacter>();
                return component;
            }
        }

        /// <summary>
        /// Same setup on the UI friend object for this Name, returning the GameObject.
        /// </summary>
        public GameObject UIFriendInstance
        {
            get
            {
                GameObject go = CharacterManager.instance.GetUIFriendInstance(Name);

                Costume costume = go.GetComponentInChildren<Costume>();
                costume.FaceBlinkOffset = FaceBlinkOffset;
                costume.FaceAttackOffset = FaceAttackOffset;
                costume.FaceDamageOffset = FaceDamageOffset;
                costume.FaceDieOffset = FaceDieOffset;


                costume.Helmet._texPos = HelmetTexPos;
                costume.Armor._texPos = ArmorTexPos;
                costume.Weapon._texPos = WeaponTexPos;
                costume.Shield._texPos = ShieldTexPos;

                ApplyCostume(costume);

                return go;
            }
        }

        #endregion [5]Accessor

        #region [6]Public Methods

        /// <summary>
        /// 캐릭터 정보 복사. 
        /// </summary>        
        public Character Copy()
        {
            // Copies identity, base stats, factors, visual offsets, Locked and Friend into a new
            // Character. The copy starts with empty slots, no skills, level 0 and Exp 0, as none
            // of those are transferred, and no skill grant runs because CurrentLevel is never
            // assigned.
            Character temp = new Character();

            temp.ID = ID;
            temp.Name = Name;
            temp.NameCN = NameCN;
            temp.AttType = AttType;
            temp.Role = Role;
            temp.AttType = AttType;

            temp.UsableShield = UsableShield;

            temp.Initial = Initial;
            temp.BaseHP = BaseHP;
            temp.BaseDP = BaseDP;
            temp.BaseAP = BaseAP;
            temp.CON = CON;
            temp.DEF = DEF;
            temp.ATT = ATT;
            // Fields are passed instead of getters so the copy gets raw values: the CriticalRate
            // getter would include equipment bonuses, and the CriticalDMG getter would hand a
            // damage amount to a multiplier setter.
            temp.CriticalRate = _criticalRate;
            temp.CriticalDMG = _criticalDMG;
            temp.AttTime = _attTime;
            temp.AttRange = AttRange;
            temp.DamageRange = DamageRange;
            temp.MoveSpd = _moveSpd;
            temp.Insight = Insight;
            temp.ConFactor = ConFactor;
            temp.DefFactor = DefFactor;
            temp.AttFactor = AttFactor;
            temp.Script = Script;
            temp.Locked = Locked;

            temp.FaceBlinkOffset = FaceBlinkOffset;
            temp.FaceAttackOffset = FaceAttackOffset;
            temp.FaceDamageOffset = FaceDamageOffset;
            temp.FaceDieOffset = FaceDieOffset;
            temp.HelmetTexPos = HelmetTexPos;
            temp.ArmorTexPos = ArmorTexPos;
            temp.WeaponTexPos = WeaponTexPos;
            temp.ShieldTexPos = ShieldTexPos;

            // List is a reference type, so this shares the table; changing entries through one
            // character changes them for the other.
            temp.ExpInfo = ExpInfo;
            temp.Friend = Friend;
            return temp;
        }

        /// <summary>
        /// 파괴자.
        /// </summary>
        private void OnDestroy()
        {

        }

        /// <summary>
        /// Exp를 추가하고, 레벨을 상승시킴
        /// </summary>
        /// <param name="addexp">추가경험치</param>
        public bool AddExp(int addexp)
        {
            // At level 99 or higher the experience is dropped, Exp stays unchanged and false is
            // returned.
            if (CurrentLevel >= 99) //Max 레벨일때는 경험치 갱신 무시
                return false;

            int tempExp = Exp + addexp;
            bool isLevelUp = false;

            // Each level whose cost fits in the remaining experience is paid for and raises
            // CurrentLevel by one through its setter, granting skills as it goes. Example:
            // CurrentLevel 3, Exp 50, addexp 200 and costs 100, 120, 200 for levels 3 to 5: 250
            // becomes 150 at level 4, then 30 at level 5; 30 is below 200, so level 5 is kept, Exp
            // ends at 30 and the result is true.
            for (int i = CurrentLevel; i < ExpInfo.Count; i++)
            {
                if (tempExp >= ExpInfo[i])
                {
                    isLevelUp = true;
                    tempExp -= ExpInfo[i];
                    CurrentLevel += 1;
                }
            }
            // Only the remainder after the paid levels is stored.
            Exp = tempExp;


            return isLevelUp;
        }

        /// <summary>
        /// 해당 레벨의 HP를 계산하여 반환
        /// </summary>
        /// <param name="level">캐릭터의 변경 레벨</param>
        /// <returns></returns>
        public int GetHP(int level)
        {
            // Base HP at any level without equipment, the same formula HP starts from: BaseHP 100,
            // CON 2, ConFactor 1.5 and level 9 give 100 + (int)(30.0) = 130.
            int hp = BaseHP + (int)(CON * ConFactor * (level + 1));
            return hp;
        }

        /// <summary>
        /// 해당 레벨의 DMG를 계산하여 반환
        /// </summary>
        /// <param name="level">캐릭터의 변경 레벨</param>
        /// <returns></returns>
        public int GetDMG(int level)
        {
            // Equipment-free attack at the given level, matching the first step of DMG.
            int dmg = BaseAP + (int)(ATT * AttFactor * (level + 1));
            return dmg;
        }

        /// <summary>
        /// 해당 레벨의 DR을 계산하여 반환
        /// </summary>
        /// <param name="level">캐릭터의 변경 레벨</param>
        /// <returns></returns>
        public int GetDR(int level)
        {
            // Equipment-free defence at the given level, matching the first step of DR.
            int dr = BaseDP + (int)(DEF * DefFactor * (level + 1));
            return dr;
        }

        public void ApplyCostume(Costume costume)
        {
            // Loads each equipped part's texture from Resources at Costumes/ plus the item's Icon
            // and assigns it to the matching costume part, then calls costume.Apply(). Parts whose
            // slot is empty or whose item has no Icon keep whatever texture the costume already
            // had.
            EquipItem helm = GetSlotItem(ItemSlotType.Helmet);


            if (helm != null && helm.Icon != null)
            {
                costume.Helmet._texture = null;
                // The as cast gives null when nothing is found at the path or the asset is not a
                // Texture2D, leaving that part without a texture.
                costume.Helmet._texture =  Resources.Load("Costumes/" + helm.Icon) as Texture2D;
            }

            EquipItem armor = GetSlotItem(ItemSlotType.Armor);
            if (armor != null && armor.Icon != null)
            {
                costume.Armor._texture = null;
                costume.Armor._texture =  Resources.Load("Costumes/" + armor.Icon) as Texture2D;
            }

            EquipItem wp = GetSlotItem(ItemSlotType.Weapon);
            if (wp != null && wp.Icon != null)
            {
                costume.Weapon._texture = null;
                costume.Weapon._texture =  Resources.Load("Costumes/" + wp.Icon) as Texture2D;
            }

            // The shield texture is applied only for characters that can use a shield, even if the
            // Shield slot holds an item.
            if (UsableShield)
            {
                EquipItem shield = GetSlotItem(ItemSlotType.Shield);
                if (shield != null && shield.Icon != null)
                {
                    costume.Shield._texture = null;
                    costume.Shield._texture =  Resources.Load("Costumes/" + shield.Icon) as Texture2D;
                }
            }
            costume.Apply();
        }

        #endregion [6]Public Methods

        #region [7]Item
        /// <summary>
        /// 캐릭터의 타입에 맞는 슬롯대입
        /// </summary>
        /// <param name="itemslot"></param>
        /// <param name="itemtype"></param>
        /// <returns></returns>
        public bool CheckSlotMatch(ItemSlotType itemslot, EquipItem.EquipPartType itemtype)
        {
            // Only the six slots added in the constructor are keys, so any other ItemSlotType
            // value throws KeyNotFoundException.
            return this._itemConstaints[itemslot] == itemtype;
        }

        /// <summary>
        /// 슬롯의 대한 Key 반환
        /// </summary>
        /// <param name="itemtype"></param>
        /// <returns></returns>
        public ItemSlotType GetItemSlot(EquipItem.EquipPartType itemtype)
        {
            // A plain numeric cast: the result is the right slot only where the two enums share
            // numeric values, and the constraint table is not consulted, so an accessory maps to a
            // single slot value.
            return (ItemSlotType)itemtype;
        }

        /// <summary>
        /// 슬롯에 아이템 반환
        /// </summary>
        /// <param name="itemslot"></param>
        /// <returns></returns>
        public EquipItem GetSlotItem(ItemSlotType itemslot)
        {
            return _itemSlots[itemslot];
        }

        public EquipItem GetSlotItem(int i)
        {
            // Also a numeric cast; an int matching none of the six seeded slots throws
            // KeyNotFoundException.
            return _itemSlots[(ItemSlotType)i];
        }
        /// <summary>
        /// 슬롯 아이템 설정
        /// </summary>
        /// <param name="itemslot"></param>
        /// <param name="newItem"></param>
        public void SetSlotItem(ItemSlotType itemslot, EquipItem newItem)
        {
            Item oldItem = _itemSlots[itemslot];

            // Replaces the slot without checking CheckSlotMatch or rolling Random effects, unlike
            // ChangeSlotItem.
            _itemSlots[itemslot] = newItem;
        }

        /// <summary>
        /// 슬롯 아이템 변경
        /// </summary>
        /// <param name="itemslot"></param>
        /// <param name="newItem"></param>
        public Item ChangeSlotItem(ItemSlotType itemslot, EquipItem newItem, bool save = true)
        {
            // Returns the previous item, which is null for an empty slot. newItem must not be
            // null, because its effects are read right after it is stored.
            Item oldItem = _itemSlots[itemslot];

            _itemSlots[itemslot] = newItem;

            for (int i = 0; i < newItem.EffectDatas.Length; i++)
            {
                // Each Random effect entry is overwritten in place with data from ItemManager, so
                // the item object itself changes; a later ChangeSlotItem with the same item won't
                // roll again, since the entry no longer has type Random.
                if (newItem.EffectDatas[i].EffectType == ItemEffectType.Random)
                {
                    ItemEffectData effectData = ItemManager.instance.GetItemEffectData();

                    newItem.EffectDatas[i].EffectType = effectData.EffectType;
                    newItem.EffectDatas[i].EffectValueType = effectData.EffectValueType;
                    newItem.EffectDatas[i].EffectValue = effectData.EffectValue;
                }
            }

            return oldItem;
        }

        /// <summary>
        /// 슬롯 아이템 제거
        /// </summary>
        /// <param name="itemslot"></param>
        /// <returns></returns>
        public Item RemoveSlotItem(ItemSlotType itemslot)
        {
            // Sets the slot back to null instead of removing the key, keeping the seeded key set
            // intact for later lookups; returns null if the slot was already empty.
            Item oldItem = _itemSlots[itemslot];

            _itemSlots[itemslot] = null;
            return oldItem;
        }
        #endregion[7]Item

        #region [8]SkillList
        /// <summary>
        /// 캐릭터가 가지고 있는 스킬 갯수 반환
        /// </summary>
        /// <returns></returns>
        public int GetSkillCount()
        {
            // Counts every learned skill, usable or not; GetUseableSkillCnt counts only usable
            // ones.
            return _SkillList.Count;
        }

        /// <summary>
        /// 개별 스킬을 가지고 있는지 검색(스킬별 인덱스)
        /// </summary>
        /// <param name="skill"></param>
        /// <returns></returns>
        public bool FindSkill(int skill)
        {
            return _SkillList.ContainsKey(skill);
        }

        /// <summary>
        /// 스킬 정보 읽기
        /// </summary>
        /// <param name="skill"></param>
        /// <returns></returns>
        public SkillGetInfo GetSkill(int skill)
        {
            // Returns null for a skill number not learned rather than throwing.
            if (FindSkill(skill))
            {
                return _SkillList[skill];
            }
            return null;
        }

        public void AddSkill(int skill, bool useable)
        {
            // New skills start at enchant 0. Dictionary.Add throws ArgumentException for a skill
            // number already present, so callers check FindSkill first, as the CurrentLevel setter
            // does.
            SkillGetInfo newSkill = new SkillGetInfo();

            newSkill.SkillNum = skill;
            newSkill.SkillEnchant = 0;
            newSkill.Useable = useable;
            _SkillList.Add(skill, newSkill);
        }

        /// <summary>
        /// 스킬 레벨 변경
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="level"></param>
        public void SetSkillLevel(int skill, int level)
        {
            // Unknown skill numbers are ignored; the level is stored as SkillEnchant.
            if (_SkillList.ContainsKey(skill))
            {
                _SkillList[skill].SkillEnchant = level;
            }
        }

        /// <summary>
        /// 스킬 사용 여부 변경
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="useable"></param>
        public void SetSkillUseable(int skill, bool useable)
        {
            // Also ignores unknown skills; can make usable a skill that the level setter added
            // with Useable false.
            if (_SkillList.ContainsKey(skill))
            {
                _SkillList[skill].Useable = useable;
            }
        }

        /// <summary>
        /// 사용가능한 스킬인지 체크
        /// </summary>
        /// <param name="skill"></param>
        /// <returns></returns>
        public bool IsUseableSkill(int skill)
        {
            // An unlearned skill counts as unusable.
            if (_SkillList.ContainsKey(skill))
            {
                return _SkillList[skill].Useable;
            }
            return false;
        }

        /// <summary>
        /// 사용가능한 스킬 갯수 반환
        /// </summary>
        /// <returns></returns>
        public int GetUseableSkillCnt()
        {
            int iCnt = 0;
            foreach (SkillGetInfo skillInfo in _SkillList.Values)
            {
                if (skillInfo.Useable)
                {
                    iCnt++;
                }
            }
            return iCnt;
        }
        #endregion [8]SkillList
    }
}
