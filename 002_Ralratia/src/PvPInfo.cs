/*
 * Holds a singleton snapshot of a PvP party, decoded from a server byte packet, that lasts across
 * scene loads. Init empties the party and appends five party-skill entries. It then walks the
 * packet with the shared cursor PacketCount: a party count byte, then for each character an id, a
 * level, equipment and accessory records and skill bytes, and finally five party-skill enchant
 * levels. SetEquipItemData, SetAccessaryItemData and SetPartySkillData all move the same cursor,
 * so their call order must match the packet layout byte for byte.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Ralratia;
using Ralratia.StateMachine;

public class PvPInfo : MonoBehaviour
{
    public static PvPInfo instance = null;

    /// <summary>
    /// Read offset into the packet being decoded; each helper reads at this offset and moves it
    /// past the bytes it consumed.
    /// </summary>
    int PacketCount = 0;

    private List<PartySkillInfo> _PartySkillList = new List<PartySkillInfo>();
    private List<Character> _party = new List<Character>();
    public int PartyCount
    {
        get { return _party.Count; }
    }

    public int PvPRank
    {
        get;
        set;
    }

    public Dictionary<ClassType, PvPWeight> _pvpWeight = new Dictionary<ClassType, PvPWeight>();

    /// <summary>
    /// Registers the singleton, keeps it across scene loads and starts with its GameObject
    /// inactive.
    /// </summary>
    private void Awake()
    {
        instance = this;
        useGUILayout = false;
        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
    }

    private void Release()
    {
        int max = PartyCount;
        // Removing from the last index down keeps the remaining indices valid and leaves the party
        // empty.
        for ( int i = max - 1; i >= 0; i-- )
        {
            _party.RemoveAt(i);
        }
    }

    public void Init(byte[] packet)
    {
        Release();

        InitPartySkillData();

        // Decoding restarts at byte 0; a party count of 0 skips straight to the five party-skill
        // bytes.
        PacketCount = 0;

        int partyCount = packet[PacketCount++];
        for ( int i = 0; i < partyCount; i++ )
        {
            // Ids are 4-byte Int32 values read with BitConverter, which uses the machine's byte
            // order.
            int charId = BitConverter.ToInt32(packet, PacketCount);
            PacketCount += 4;

            Character newChar = CharacterManager.instance.GetCharacter((ClassType)charId);
            AddParty(newChar);

            int curLevel = packet[PacketCount];
            PacketCount += 1;
            newChar.CurrentLevel = curLevel;

            //equip weapon
            SetEquipItemData(newChar, ItemSlotType.Helmet, packet);
            SetEquipItemData(newChar, ItemSlotType.Armor, packet);
            SetEquipItemData(newChar, ItemSlotType.Weapon, packet);
            // The shield record is in the packet only for characters that can use a shield; for
            // others the next bytes belong to Accessary1.
            if ( newChar.UsableShield )
                SetEquipItemData(newChar, ItemSlotType.Shield, packet);

            SetAccessaryItemData(newChar, ItemSlotType.Accessary1, packet);
            SetAccessaryItemData(newChar, ItemSlotType.Accessary2, packet);

            // skill        
            var skillInfos = CharacterSkillManager.instance.GetCharacterSkillInfos(newChar.ID);
            int[] slotskillIds = new int[ skillInfos.Count ];
            skillInfos.Keys.CopyTo(slotskillIds, 0);
            // One skill byte is read for each non-Add entry in the character's skill table, in the
            // order the dictionary yields its keys. A zero byte means no skill and nothing follows
            // it; otherwise a level byte and a use byte follow.
            for ( byte num = 0; num < skillInfos.Count; num++ )
            {
                CharacterSkillInfo skillInfo = skillInfos[ slotskillIds[ num ] ];

                if ( skillInfo.Type == CharacterSkillInfo.SkillType.Add )
                    continue;

                int skillId = packet[PacketCount];
                PacketCount += 1;

                if ( skillId != 0 )
                {
                    byte skilllevel = packet[PacketCount];
                    PacketCount += 1;

                    byte skilluse = packet[PacketCount];
                    PacketCount += 1;

                    // An existing skill has its enchant level and usability overwritten; a missing
                    // one is added with its usability and then given the enchant level. A use byte
                    // of 0 means not usable, and any other value means usable.
                    if ( newChar.FindSkill(skillId) )
                    {
                        SkillGetInfo skill = newChar.GetSkill(skillId);
                        skill.SkillEnchant = skilllevel;
                        skill.Useable = skilluse <= 0 ? false : true;
                    }
                    else
                    {
                        newChar.AddSkill(skillId, skilluse <= 0 ? false : true);
                        SkillGetInfo skill = newChar.GetSkill(skillId);
                        skill.SkillEnchant = skilllevel;
                    }
                }
            }
        }

        SetPartySkillData(packet);
    }

    /// <summary>
    /// Appends the Gold, Exp, Hp, DMG and DR party skills, in that order, each with enchant level
    /// 0; SetPartySkillData later fills indices 0 to 4.
    /// </summary>
    private void InitPartySkillData()
    {
        PartySkillInfo info = CharacterSkillManager.instance.GetPartySkill(PartySkillType.Gold).Copy();
        info.EnchantLv = 0;
        _PartySkillList.Add(info);

        info = CharacterSkillManager.instance.GetPartySkill(PartySkillType.Exp).Copy();
        info.EnchantLv = 0;
        _PartySkillList.Add(info);

        info = CharacterSkillManager.instance.GetPartySkill(PartySkillType.Hp).Copy();
        info.EnchantLv = 0;
        _PartySkillList.Add(info);

        info = CharacterSkillManager.instance.GetPartySkill(PartySkillType.DMG).Copy();
        info.EnchantLv = 0;
        _PartySkillList.Add(info);

        info = CharacterSkillManager.instance.GetPartySkill(PartySkillType.DR).Copy();
        info.EnchantLv = 0;
        _PartySkillList.Add(info);
    }

    /// <summary>
    /// Reads one equipment record; an id of 0 or less consumes only its 4 bytes. Otherwise it reads
    /// a 1-byte effect count, 6 bytes per effect (type, value type, Int32 value), enchant, destroy
    /// and slot count bytes, then 4 bytes per stone slot. Example: 2 effects and 1 slot take
    /// 4+1+12+1+1+1+4 = 24 bytes.
    /// </summary>
    private void SetEquipItemData( Character character, ItemSlotType itemslot, byte[] packet )
    {
        int itemId = BitConverter.ToInt32(packet, PacketCount);
        PacketCount += 4;

        if ( itemId > 0 )
        {
            // The item is looked up by id in MyInfo.instance.items, and the result of Copy() is
            // what gets equipped and then edited.
            EquipItem equipItem = (MyInfo.instance.items[ itemId ] as EquipItem).Copy() as EquipItem;
            character.SetSlotItem(itemslot, equipItem);
            byte count = packet[PacketCount];
            PacketCount += 1;

            //effect data
            for ( int i = 0; i < count; i++ )
            {
                byte effecttype = packet[PacketCount];
                PacketCount += 1;

                byte effectvalutetype = packet[PacketCount];
                PacketCount += 1;

                int effectvalue = BitConverter.ToInt32(packet, PacketCount);
                PacketCount += 4;                
                                
                // Effect bytes are always consumed to keep the cursor aligned, but they are
                // written only when the item has at least count effect entries. With fewer
                // entries, every effect in this record is skipped.
                if(equipItem.EffectDatas.Length >= count )
                {
                    equipItem.EffectDatas[i].EffectType = (ItemEffectType)effecttype;
                    equipItem.EffectDatas[i].EffectValueType = (ItemEffectValueType)effectvalutetype;
                    equipItem.EffectDatas[i].EffectValue = effectvalue;
                }                
            }

            byte enchant = packet[PacketCount++];
            equipItem.EnchantLV = enchant;

            byte destroy = packet[PacketCount++];
            equipItem.Destroy = destroy > 0 ? true : false;

            byte slotCount = packet[PacketCount++];
            
            for ( int i = 0; i < slotCount; i++ )
            {
                int magicStoneId = BitConverter.ToInt32(packet, PacketCount);
                PacketCount += 4;

                // Stone ids of 0 or less, and slots past the item's MagicStoneSlots length, are
                // read past but not stored.
                if ( magicStoneId > 0 && i < equipItem.MagicStoneSlots.Length )
                {
                    var magicStone = ItemManager.instance.GetItem(magicStoneId) as MagicStone;

                    equipItem.MagicStoneSlots[ i ] = magicStone;
                }
            }
        }
    }

    /// <summary>
    /// An accessory record has an id and, when the id is positive, an effect count and effects in
    /// the same 6-byte form. It has no enchant, destroy or stone bytes.
    /// </summary>
    private void SetAccessaryItemData( Character character, ItemSlotType itemslot, byte[] packet )
    {
        int itemId = BitConverter.ToInt32(packet, PacketCount);
        PacketCount += 4;

        if(itemId <= 0)
            return;

        AccessaryItem accessaryItem = MyInfo.instance.items[itemId] as AccessaryItem;
        EquipItem accessaryCopy = accessaryItem.Copy() as EquipItem;
        character.ChangeSlotItem(itemslot, accessaryCopy, false);
        byte count = packet[PacketCount];
        PacketCount += 1;

        //effect data
        for ( int i = 0; i < count; i++ )
        {
            byte effecttype = packet[PacketCount];
            PacketCount += 1;

            byte effectvalutetype = packet[PacketCount];
            PacketCount += 1;

            int effectvalue = BitConverter.ToInt32(packet, PacketCount);
            PacketCount += 4;
            
            if(accessaryCopy.EffectDatas.Length >= count )
             {
                 accessaryCopy.EffectDatas[i].EffectType = (ItemEffectType)effecttype;
                 accessaryCopy.EffectDatas[i].EffectValueType = (ItemEffectValueType)effectvalutetype;
                 accessaryCopy.EffectDatas[i].EffectValue = effectvalue;
             }
        }
    }

    /// <summary>
    /// The last five bytes give enchant levels for the party skills in Gold, Exp, Hp, DMG, DR
    /// order.
    /// </summary>
    private void SetPartySkillData(byte[] packet)
    {
        byte num = packet[PacketCount++];
        _PartySkillList[0].EnchantLv = num;

        num = packet[PacketCount++];
        _PartySkillList[1].EnchantLv = num;

        num = packet[PacketCount++];
        _PartySkillList[2].EnchantLv = num;

        num = packet[PacketCount++];
        _PartySkillList[3].EnchantLv = num;

        num = packet[PacketCount++];
        _PartySkillList[4].EnchantLv = num;
    }

    /// <summary>
    /// Returns null for an index at or past the list size; a negative index throws from the List
    /// indexer.
    /// </summary>
    public PartySkillInfo GetPartySkill(int num)
    {
        if(_PartySkillList.Count <= num)
        {
            return null;
        }

        return _PartySkillList[num];
    }

    #region Party
    /// <summary>
    /// Appends without checking for duplicates and always returns true.
    /// </summary>
    public bool AddParty(Character character)
    {
        _party.Add(character);
        return true;
    }

    public Character GetPartyCharacter(int index)
    {
        return _party[index];
    }

    /// <summary>
    /// Linear search that returns the first party member with the given ClassType, or null if there
    /// is none.
    /// </summary>
    public Character GetPartyCharacter(ClassType id)
    {
        foreach ( var character in _party )
        {
            if ( character.ID == id )
                return character;
        }

        return null;
    }
    /// <summary>
    /// Compares id with each member's Name and returns the first matching index, or -1 if none
    /// match.
    /// </summary>
    public int GetPartyIndexFromID(string id)
    {
        for ( int i = 0; i < _party.Count; i++ )
        {
            if ( _party[i].Name == id )
                return i;
        }

        return -1;
    }
    #endregion
}
