/*
 * Holds another player's party, rebuilt from a byte packet by Init, and keeps one static instance
 * alive across scene loads. All readers advance the shared cursor PacketCount and check CanRead
 * before consuming bytes, and any shortfall makes Init return false. A false result leaves the
 * party partly filled with the characters read so far. The per-character layout is: class ID,
 * level, equipment slots, accessories, then skills; five party-skill enchant bytes follow the last
 * character.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserInfo : MonoBehaviour
{
	private int PacketCount;
	private List<Ralratia.PartySkillInfo> _PartySkillList = new List<Ralratia.PartySkillInfo>();
	public List<Ralratia.Character> _party = new List<Ralratia.Character>();
	public Dictionary<Ralratia.ClassType, Ralratia.PvPWeight> _pvpWeight = new Dictionary<Ralratia.ClassType, Ralratia.PvPWeight>();
	public static UserInfo instance = null;

	public int PartyCount
	{
		get { return _party.Count; }
	}

	public int PvPRank { get; set; }

	void Awake()
	{
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad( this );
		// The object is switched off right after creation, but instance is already set, so other
		// code can still call Init and the getters.
		gameObject.active = false;
	}

	/// <summary>
	/// Empties only the party list, removing entries from back to front.
	/// </summary>
	private void Release()
	{
		int count = PartyCount;
		for( int i = count - 1; i >= 0; --i )
			_party.RemoveAt( i );
	}

	public bool Init( byte[] packet )
	{
		Release();
		InitPartySkillData();
		PacketCount = 0;

		if( !CanRead( packet, 1 ) )
			return false;
		// The first byte is the party size, so at most 255 characters can be read.
		int partyCount = packet[PacketCount];
		PacketCount++;
		for( int i = 0; i < partyCount; ++i )
		{
			// A single check covers the 4-byte class ID and the 1-byte level that follows it. The
			// ID is read in the platform's byte order by BitConverter.
			if( !CanRead( packet, 5 ) )
				return false;
			int classID = System.BitConverter.ToInt32( packet, PacketCount );
			PacketCount += 4;
			Ralratia.Character character = CharacterManager.instance.GetCharacter( (Ralratia.ClassType)classID );
			if( character == null )
				return false;
			AddParty( character );

			int level = packet[PacketCount];
			PacketCount++;
			character.CurrentLevel = level;

			// Slots are read in a fixed order: helmet, armor, weapon, shield only when the class
			// can use one, then two accessories. The packet must follow this same order.
			if( !SetEquipItemData( character, Ralratia.ItemSlotType.Helmet, packet ) )
				return false;
			if( !SetEquipItemData( character, Ralratia.ItemSlotType.Armor, packet ) )
				return false;
			if( !SetEquipItemData( character, Ralratia.ItemSlotType.Weapon, packet ) )
				return false;
			if( character.UsableShield && !SetEquipItemData( character, Ralratia.ItemSlotType.Shield, packet ) )
				return false;
			if( !SetAccessaryItemData( character, Ralratia.ItemSlotType.Accessary1, packet ) )
				return false;
			if( !SetAccessaryItemData( character, Ralratia.ItemSlotType.Accessary2, packet ) )
				return false;

			// Each skill that is not of type Add takes one byte, in the order its keys are copied
			// out of the dictionary, so the sender must use that same order.
			Dictionary<int, Ralratia.CharacterSkillInfo> skillInfos = CharacterSkillManager.instance.GetCharacterSkillInfos( character.ID );
			int[] keys = new int[ skillInfos.Count ];
			skillInfos.Keys.CopyTo( keys, 0 );
			for( int j = 0; j < skillInfos.Count; ++j )
			{
				Ralratia.CharacterSkillInfo skillInfo = skillInfos[ keys[j] ];
				if( skillInfo.Type == Ralratia.CharacterSkillInfo.SkillType.Add )
					continue;

				if( !CanRead( packet, 1 ) )
					return false;
				int skillID = packet[PacketCount];
				PacketCount++;
				// An ID of 0 means this position holds no skill and takes only the one byte. A
				// non-zero ID is followed by an enchant byte and a useable byte.
				if( skillID != 0 )
				{
					if( !CanRead( packet, 2 ) )
						return false;
					byte enchant = packet[PacketCount];
					PacketCount++;
					byte useable = packet[PacketCount];
					PacketCount++;

					Ralratia.SkillGetInfo skill;
					// A known skill gets its enchant and useable flag updated. Otherwise it is
					// added with the useable flag and its enchant is set afterwards.
					if( character.FindSkill( skillID ) )
					{
						skill = character.GetSkill( skillID );
						skill.SkillEnchant = enchant;
						skill.Useable = useable > 0;
					}
					else
					{
						character.AddSkill( skillID, useable > 0 );
						skill = character.GetSkill( skillID );
						skill.SkillEnchant = enchant;
					}
				}
			}
		}

		// The party skill data needs one enchant byte per party skill after the characters.
		if( !CanRead( packet, 5 ) )
			return false;
		SetPartySkillData( packet );
		return true;
	}

	/// <summary>
	/// True when at least size bytes remain after the cursor. Comparing against Length -
	/// PacketCount avoids adding to PacketCount. For example, with Length 10 and PacketCount 6,
	/// size 4 is true and size 5 is false; a null packet is false.
	/// </summary>
	private bool CanRead( byte[] packet, int size )
	{
		return packet != null && PacketCount >= 0 && size >= 0 && size <= packet.Length - PacketCount;
	}

	/// <summary>
	/// Adds entries in the order Gold, Exp, Hp, DMG, DR with enchant 0. SetPartySkillData writes
	/// indices 0 to 4 in that same order.
	/// </summary>
	private void InitPartySkillData()
	{
		Ralratia.PartySkillInfo gold = CharacterSkillManager.instance.GetPartySkill( Ralratia.PartySkillType.Gold ).Copy();
		gold.EnchantLv = 0;
		_PartySkillList.Add( gold );

		Ralratia.PartySkillInfo exp = CharacterSkillManager.instance.GetPartySkill( Ralratia.PartySkillType.Exp ).Copy();
		exp.EnchantLv = 0;
		_PartySkillList.Add( exp );

		Ralratia.PartySkillInfo hp = CharacterSkillManager.instance.GetPartySkill( Ralratia.PartySkillType.Hp ).Copy();
		hp.EnchantLv = 0;
		_PartySkillList.Add( hp );

		Ralratia.PartySkillInfo damage = CharacterSkillManager.instance.GetPartySkill( Ralratia.PartySkillType.DMG ).Copy();
		damage.EnchantLv = 0;
		_PartySkillList.Add( damage );

		Ralratia.PartySkillInfo reduction = CharacterSkillManager.instance.GetPartySkill( Ralratia.PartySkillType.DR ).Copy();
		reduction.EnchantLv = 0;
		_PartySkillList.Add( reduction );
	}

	/// <summary>
	/// Layout: a 4-byte item ID, where 0 or less means an empty slot with nothing more to read.
	/// Otherwise comes an effect count, 6 bytes per effect (type, value type, 4-byte value), then
	/// enchant, destroy flag and stone count, and 4 bytes per stone. For example, 2 effects and 1
	/// stone take 4+1+12+3+4 = 24 bytes.
	/// </summary>
	private bool SetEquipItemData( Ralratia.Character character, Ralratia.ItemSlotType itemslot, byte[] packet )
	{
		if( !CanRead( packet, 4 ) )
			return false;
		int itemID = System.BitConverter.ToInt32( packet, PacketCount );
		PacketCount += 4;
		if( itemID > 0 )
		{
			Ralratia.EquipItem item = ItemManager.instance.GetItem( itemID ) as Ralratia.EquipItem;
			if( item == null )
				return false;

			// A copy goes into the slot and the effects, enchant and stones below are written to
			// that copy.
			item = item.Copy() as Ralratia.EquipItem;
			character.SetSlotItem( itemslot, item );

			if( !CanRead( packet, 1 ) )
				return false;
			byte effectCount = packet[PacketCount];
			PacketCount++;
			for( int i = 0; i < effectCount; ++i )
			{
				if( !CanRead( packet, 6 ) )
					return false;
				byte effectType = packet[PacketCount];
				PacketCount++;
				byte effectValueType = packet[PacketCount];
				PacketCount++;
				int effectValue = System.BitConverter.ToInt32( packet, PacketCount );
				PacketCount += 4;

				// Effects are stored only when the item has at least effectCount slots. Otherwise
				// the 6 bytes are still consumed, so the cursor stays aligned.
				if( item.EffectDatas.Length >= effectCount )
				{
					item.EffectDatas[i].EffectType = (Ralratia.ItemEffectType)effectType;
					item.EffectDatas[i].EffectValueType = (Ralratia.ItemEffectValueType)effectValueType;
					item.EffectDatas[i].EffectValue = effectValue;
				}
			}

			if( !CanRead( packet, 3 ) )
				return false;
			byte enchant = packet[PacketCount];
			PacketCount++;
			item.EnchantLV = enchant;

			byte destroy = packet[PacketCount];
			PacketCount++;
			item.Destroy = destroy > 0;

			byte stoneCount = packet[PacketCount];
			PacketCount++;
			for( int i = 0; i < stoneCount; ++i )
			{
				if( !CanRead( packet, 4 ) )
					return false;
				int stoneID = System.BitConverter.ToInt32( packet, PacketCount );
				PacketCount += 4;
				// A stone ID of 0 or a stone past the item's slots is skipped, but its 4 bytes are
				// still consumed.
				if( stoneID > 0 && item.MagicStoneSlots != null && i < item.MagicStoneSlots.Length )
				{
					Ralratia.MagicStone stone = ItemManager.instance.GetItem( stoneID ) as Ralratia.MagicStone;
					item.MagicStoneSlots[i] = stone;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Same as the equipment layout but ends after the effects: 4 bytes, plus 1 and 6 per effect
	/// when the ID is positive. The item goes in through ChangeSlotItem with false.
	/// </summary>
	private bool SetAccessaryItemData( Ralratia.Character character, Ralratia.ItemSlotType itemslot, byte[] packet )
	{
		if( !CanRead( packet, 4 ) )
			return false;
		int itemID = System.BitConverter.ToInt32( packet, PacketCount );
		PacketCount += 4;
		if( itemID > 0 )
		{
			Ralratia.AccessaryItem item = ItemManager.instance.GetItem( itemID ) as Ralratia.AccessaryItem;
			if( item == null )
				return false;

			item = item.Copy() as Ralratia.AccessaryItem;
			character.ChangeSlotItem( itemslot, item, false );

			if( !CanRead( packet, 1 ) )
				return false;
			byte effectCount = packet[PacketCount];
			PacketCount++;
			for( int i = 0; i < effectCount; ++i )
			{
				if( !CanRead( packet, 6 ) )
					return false;
				byte effectType = packet[PacketCount];
				PacketCount++;
				byte effectValueType = packet[PacketCount];
				PacketCount++;
				int effectValue = System.BitConverter.ToInt32( packet, PacketCount );
				PacketCount += 4;

				if( item.EffectDatas.Length >= effectCount )
				{
					item.EffectDatas[i].EffectType = (Ralratia.ItemEffectType)effectType;
					item.EffectDatas[i].EffectValueType = (Ralratia.ItemEffectValueType)effectValueType;
					item.EffectDatas[i].EffectValue = effectValue;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Reads one enchant byte for each of the five party skills in order.
	/// </summary>
	private void SetPartySkillData( byte[] packet )
	{
		byte enchant = packet[PacketCount];
		PacketCount++;
		_PartySkillList[0].EnchantLv = enchant;
		enchant = packet[PacketCount];
		PacketCount++;
		_PartySkillList[1].EnchantLv = enchant;
		enchant = packet[PacketCount];
		PacketCount++;
		_PartySkillList[2].EnchantLv = enchant;
		enchant = packet[PacketCount];
		PacketCount++;
		_PartySkillList[3].EnchantLv = enchant;
		enchant = packet[PacketCount];
		PacketCount++;
		_PartySkillList[4].EnchantLv = enchant;
	}

	/// <summary>
	/// Returns null when num is at or beyond the list count.
	/// </summary>
	public Ralratia.PartySkillInfo GetPartySkill( int num )
	{
		if( _PartySkillList.Count <= num )
			return null;

		return _PartySkillList[num];
	}

	public bool AddParty( Ralratia.Character character )
	{
		_party.Add( character );
		return true;
	}

	public void RemoveParty( int i )
	{
		_party.RemoveAt( i );
	}

	public Ralratia.Character GetPartyCharacter( int index )
	{
		return _party[index];
	}

	/// <summary>
	/// Returns the first character whose ID matches, or null when none does.
	/// </summary>
	public Ralratia.Character GetPartyCharacter( Ralratia.ClassType id )
	{
		foreach( Ralratia.Character character in _party )
		{
			if( character.ID == id )
				return character;
		}
		return null;
	}

	/// <summary>
	/// Compares the argument with each character's Name and returns the first matching index, or -1
	/// when none matches.
	/// </summary>
	public int GetPartyIndexFromID( string id )
	{
		for( int i = 0; i < _party.Count; ++i )
		{
			if( _party[i].Name == id )
				return i;
		}
		return -1;
	}
}
