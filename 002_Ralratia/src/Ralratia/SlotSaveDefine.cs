/*
 * Gives the index of each field in two save tables: SlotSaveByte names single bytes for PvP grade,
 * play progress, character locks, party skill enchants, party members, bag counts and tutorial
 * state, and SlotSaveInt names ints for PvP stats, eight fixed-stride character blocks, then
 * ranges for equipment, accessories, etc items and reward boxes. Each value is the field's index,
 * so values must stay unique and in order. Three small slot state enums follow.
 */
namespace Ralratia
{
	public enum SlotSaveByte
	{
		PvPGrade							 = 0,	// <=5
		HightestPlayArea					 = 1,   // <= 20
		HightestPlayStage					 = 2,	// 6
		LastPlayArea						 = 3,	// <= 20
		LastPlayStage						 = 4,	// 6
		
		/// <summary>
		/// One lock byte per character, so Character_n_Lock is 4 + n, from 5 for the first to 12
		/// for the eighth.
		/// </summary>
		Character_1_Lock					 = 5,
		Character_2_Lock					 = 6,
		Character_3_Lock					 = 7,
		Character_4_Lock					 = 8,
		Character_5_Lock					 = 9,
		Character_6_Lock					 = 10,
		Character_7_Lock					 = 11,
		Character_8_Lock					 = 12,
		
		/// <summary>
		/// Five party skill enchant bytes: PatySkill_Enchant_n is 12 + n, covering 13 to 17.
		/// </summary>
		PatySkill_Enchant_1					 = 13,
		PatySkill_Enchant_2					 = 14,
		PatySkill_Enchant_3					 = 15,
		PatySkill_Enchant_4					 = 16,
		PatySkill_Enchant_5					 = 17,

		/// <summary>
		/// PatyCnt at 18 comes first, then Paty_n at 18 + n for n from 1 to 4.
		/// </summary>
		PatyCnt								 = 18,
		Paty_1								 = 19, 
		Paty_2								 = 20, 
		Paty_3								 = 21, 
		Paty_4								 = 22,

		/// <summary>
		/// Seven bag count bytes, 23 to 29, one per bag kind from Weapon to RewardBox.
		/// </summary>
		WeaponBagCnt						 = 23,
		HelmetBagCnt						 = 24,
		ArmorBagCnt							 = 25,
		ShieldBagCnt						 = 26,  
		AccBagCnt							 = 27,
		EtcBagCnt							 = 28,
		RewardBoxBagCnt						 = 29,

		Tutorial							 = 30,
		
		/// <summary>
		/// Extra at 31 is the last named byte; 32 to 35 have no names.
		/// </summary>
		Extra								 = 31,

		/// <summary>
		/// Max is 36, so byte indexes run 0 to 35.
		/// </summary>
		Max									 = 36
	}
	
	public enum SlotSaveInt
	{	
		/// <summary>
		/// Ints 0 to 3 hold the PvP values ahead of the first character block.
		/// </summary>
		PvPRanking							 = 0,
		PvPPoint							 = 1,
		PvPWin								 = 2,
		PvPLose								 = 3,
		
		/// <summary>
		/// Character 1's block spans 0x04 to 0x26, 35 ints: Exp, then helmet, armor, weapon and
		/// shield with ID, enchant and three slots each (20 ints), two accessories and twelve
		/// skills. Each character block is 35 (0x23) ints long, so Character_n_Exp is 4 + 35 × (n −
		/// 1); for n = 3 that is 74, or 0x4a.
		/// </summary>
		Character_1_Exp						 = 0x4,	// <= Level 99

		Character_1_Helmet					 = 0x5,  
		Character_1_Helmet_Enchant			 = 0x6, // <= 10
		Character_1_Helmet_Slot_1			 = 0x7,	// 슬롯 인덱스
		Character_1_Helmet_Slot_2			 = 0x8,	// 슬롯 인덱스
		Character_1_Helmet_Slot_3			 = 0x9,	// 슬롯 인덱스

		Character_1_Armor					 = 0x0a,	// 갑옷 ID
		Character_1_Armor_Enchant			 = 0x0b, // <= 10
		Character_1_Armor_Slot_1			 = 0x0c,	// 슬롯 인덱스
		Character_1_Armor_Slot_2			 = 0x0d,	// 슬롯 인덱스
		Character_1_Armor_Slot_3			 = 0x0e,	// 슬롯 인덱스

		Character_1_Weapon					 = 0x0f,	// 무기 ID
		Character_1_Weapon_Enchant			 = 0x10,// <= 10
		Character_1_Weapon_Slot_1			 = 0x11,	// 슬롯 인덱스
		Character_1_Weapon_Slot_2			 = 0x12,	// 슬롯 인덱스
		Character_1_Weapon_Slot_3			 = 0x13,	// 슬롯 인덱스

		Character_1_Shield					 = 0x14,	// 방패 ID
		Character_1_Shield_Enchant			 = 0x15,// <= 10
		Character_1_Shield_Slot_1			 = 0x16,	// 슬롯 인덱스
		Character_1_Shield_Slot_2			 = 0x17,	// 슬롯 인덱스
		Character_1_Shield_Slot_3			 = 0x18,	// 슬롯 인덱스

		Character_1_Accessary_1				 = 0x19,	// 악세 ID
		Character_1_Accessary_2				 = 0x1a,	// 악세 ID

		Character_1_Skill_1					 = 0x1b,	// 스킬 인덱스
		Character_1_Skill_2					 = 0x1c,	// 스킬 인덱스
		Character_1_Skill_3					 = 0x1d,	// 스킬 인덱스
		Character_1_Skill_4					 = 0x1e,	// 스킬 인덱스
		Character_1_Skill_5					 = 0x1f,	// 스킬 인덱스
		Character_1_Skill_6					 = 0x20,	// 스킬 인덱스
		Character_1_Skill_7					 = 0x21,	// 스킬 인덱스
		Character_1_Skill_8					 = 0x22,	// 스킬 인덱스
		Character_1_Skill_9					 = 0x23,	// 스킬 인덱스
		Character_1_Skill_10				 = 0x24,// 스킬 인덱스
		Character_1_Skill_11				 = 0x25,	// 스킬 인덱스
		Character_1_Skill_12				 = 0x26,	// 스킬 인덱스

		/// <summary>
		/// Characters 2 to 8 name 19 ints from the block start, with no enchant or skill entries;
		/// here Helmet_Slot_1 is Exp + 2, 0x27 + 2 = 0x29.
		/// </summary>
		Character_2_Exp						 = 0x27,

		Character_2_Helmet					 = 0x28,
		Character_2_Helmet_Slot_1			 = 0x29,
		Character_2_Helmet_Slot_2			 = 0x2a,
		Character_2_Helmet_Slot_3			 = 0x2b,

		Character_2_Armor					 = 0x2c,
		Character_2_Armor_Slot_1			 = 0x2d,
		Character_2_Armor_Slot_2			 = 0x2e,
		Character_2_Armor_Slot_3			 = 0x2f,

		Character_2_Weapon					 = 0x30,
		Character_2_Weapon_Slot_1			 = 0x31,
		Character_2_Weapon_Slot_2			 = 0x32,
		Character_2_Weapon_Slot_3			 = 0x33,

		Character_2_Shield					 = 0x34,
		Character_2_Shield_Slot_1			 = 0x35,
		Character_2_Shield_Slot_2			 = 0x36,
		Character_2_Shield_Slot_3			 = 0x37,

		Character_2_Accessary_1				 = 0x38,
		Character_2_Accessary_2				 = 0x39,

		/// <summary>
		/// 0x4a is 0x27 + 0x23, the same stride; ints 0x3a to 0x49 at the end of character 2's
		/// block have no names.
		/// </summary>
		Character_3_Exp						 = 0x4a,

		Character_3_Helmet					= 0x4b,
		Character_3_Helmet_Slot_1			 = 0x4c,
		Character_3_Helmet_Slot_2			 = 0x4d,
		Character_3_Helmet_Slot_3			 = 0x4e,

		Character_3_Armor						= 0x4f,
		Character_3_Armor_Slot_1			 = 0x50,
		Character_3_Armor_Slot_2			 = 0x51,
		Character_3_Armor_Slot_3			 = 0x52,

		Character_3_Weapon						= 0x53,
		Character_3_Weapon_Slot_1			 = 0x54,
		Character_3_Weapon_Slot_2			 = 0x55,
		Character_3_Weapon_Slot_3			 = 0x56,

		Character_3_Shield						= 0x57,
		Character_3_Shield_Slot_1			 = 0x58,
		Character_3_Shield_Slot_2			 = 0x59,
		Character_3_Shield_Slot_3			 = 0x5a,

		Character_3_Accessary_1				 = 0x5b,
		Character_3_Accessary_2				 = 0x5c,

		Character_4_Exp						 = 0x6d,

		Character_4_Helmet					 = 0x6e,
		Character_4_Helmet_Slot_1			 = 0x6f,
		Character_4_Helmet_Slot_2			 = 0x70,
		Character_4_Helmet_Slot_3			 = 0x71,

		Character_4_Armor					 = 0x72,
		Character_4_Armor_Slot_1			 = 0x73,
		Character_4_Armor_Slot_2			 = 0x74,
		Character_4_Armor_Slot_3			 = 0x75,

		Character_4_Weapon					 = 0x76,
		Character_4_Weapon_Slot_1			 = 0x77,
		Character_4_Weapon_Slot_2			 = 0x78,
		Character_4_Weapon_Slot_3			 = 0x79,

		Character_4_Shield					 = 0x7a,
		Character_4_Shield_Slot_1			 = 0x7b,
		Character_4_Shield_Slot_2			 = 0x7c,
		Character_4_Shield_Slot_3			 = 0x7d,

		Character_4_Accessary_1				 = 0x7e,
		Character_4_Accessary_2				 = 0x7f,

		Character_5_Exp						 = 0x90,
		
		Character_5_Helmet					 = 0x91,
		Character_5_Helmet_Slot_1			 = 0x92,
		Character_5_Helmet_Slot_2			 = 0x93,
		Character_5_Helmet_Slot_3			 = 0x94,

		Character_5_Armor					 = 0x95,
		Character_5_Armor_Slot_1			 = 0x96,
		Character_5_Armor_Slot_2			 = 0x97,
		Character_5_Armor_Slot_3			 = 0x98,

		Character_5_Weapon					 = 0x99,
		Character_5_Weapon_Slot_1			 = 0x9a,
		Character_5_Weapon_Slot_2			 = 0x9b,
		Character_5_Weapon_Slot_3			 = 0x9c,

		Character_5_Shield					 = 0x9d,
		Character_5_Shield_Slot_1			 = 0x9e,
		Character_5_Shield_Slot_2			 = 0x9f,
		Character_5_Shield_Slot_3			 = 0xa0,

		Character_5_Accessary_1				 = 0xa1,
		Character_5_Accessary_2				 = 0xa2,

		Character_6_Exp						 = 0xb3,

		Character_6_Helmet					 = 0xb4,
		Character_6_Helmet_Slot_1			 = 0xb5,
		Character_6_Helmet_Slot_2			 = 0xb6,
		Character_6_Helmet_Slot_3			 = 0xb7,

		Character_6_Armor					 = 0xb8,
		Character_6_Armor_Slot_1			 = 0xb9,
		Character_6_Armor_Slot_2			 = 0xba,
		Character_6_Armor_Slot_3			 = 0xbb,

		Character_6_Weapon					 = 0xbc,
		Character_6_Weapon_Slot_1			 = 0xbd,
		Character_6_Weapon_Slot_2			 = 0xbe,
		Character_6_Weapon_Slot_3			 = 0xbf,

		Character_6_Shield					 = 0xc0,
		Character_6_Shield_Slot_1			 = 0xc1,
		Character_6_Shield_Slot_2			 = 0xc2,
		Character_6_Shield_Slot_3			 = 0xc3,

		Character_6_Accessary_1				 = 0xc4,
		Character_6_Accessary_2				 = 0xc5,
		
		Character_7_Exp						 = 0xd6,

		Character_7_Helmet					 = 0xd7,
		Character_7_Helmet_Slot_1			 = 0xd8,
		Character_7_Helmet_Slot_2			 = 0xd9,
		Character_7_Helmet_Slot_3			 = 0xda,

		Character_7_Armor					 = 0xdb,
		Character_7_Armor_Slot_1			 = 0xdc,
		Character_7_Armor_Slot_2			 = 0xdd,
		Character_7_Armor_Slot_3			 = 0xde,

		Character_7_Weapon					 = 0xdf,
		Character_7_Weapon_Slot_1			 = 0xe0,
		Character_7_Weapon_Slot_2			 = 0xe1,
		Character_7_Weapon_Slot_3			 = 0xe2,

		Character_7_Shield					 = 0xe3,
		Character_7_Shield_Slot_1			 = 0xe4,
		Character_7_Shield_Slot_2			 = 0xe5,
		Character_7_Shield_Slot_3			 = 0xe6,

		Character_7_Accessary_1				 = 0xe7,
		Character_7_Accessary_2				 = 0xe8,
		
		Character_8_Exp						 = 0xf9,

		Character_8_Helmet					 = 0xfa,
		Character_8_Helmet_Slot_1			 = 0xfb,
		Character_8_Helmet_Slot_2			 = 0xfc,
		Character_8_Helmet_Slot_3			 = 0xfd,

		Character_8_Armor					 = 0xfe,
		Character_8_Armor_Slot_1			 = 0xff,
		Character_8_Armor_Slot_2			 = 0x100,
		Character_8_Armor_Slot_3			 = 0x101,

		Character_8_Weapon					 = 0x102,
		Character_8_Weapon_Slot_1			 = 0x103,
		Character_8_Weapon_Slot_2			 = 0x104,
		/// <summary>
		/// 0x104 + 1 is 0x105, continuing the sequence one past Character_8_Weapon_Slot_2.
		/// </summary>
		Character_8_Weapon_Slot_3			 = 0x104+1,

		Character_8_Shield					 = 0x106,
		Character_8_Shield_Slot_1			 = 0x107,
		Character_8_Shield_Slot_2			 = 0x108,
		Character_8_Shield_Slot_3			 = 0x109,	 

		Character_8_Accessary_1				 = 0x10a,
		Character_8_Accessary_2				 = 0x10b,

		/// <summary>
		/// 0x11c is Character_8_Exp 0xf9 plus 0x23, the first int after the last character block;
		/// its five named fields run to 0x120.
		/// </summary>
		EquipItem_ID						 = 0x11c,
		EquipItem_Enchant					 = 0x11d,
		EquipItem_Slot_1					 = 0x11e,
		EquipItem_Slot_2					 = 0x11f,
		EquipItem_Slot_3					 = 0x120,

		/// <summary>
		/// Only the first int of each range is named: equipment from 284 spans 2000 ints to this
		/// one at 2284, accessories 100 to 2384, etc items 200 to 2584, and reward boxes 100 to
		/// Max.
		/// </summary>
		Accessart_ID						 = 0x08ec,
		Etc_ID								 = 0x0950,
		Etc_Bundle							 = 0x0951,
		RewardBox_ID						 = 0x0a18,
		/// <summary>
		/// Max is 2684, one past the last reward box index.
		/// </summary>
		Max									 = 0x0a7c
	}

	/// <summary>
	/// Slot base states: Normal at 0 and Disabled at 1; Max is 2.
	/// </summary>
	public enum Slot_Base_Type
	{
		Normal = 0,
		Disabled,
		Max
	}

	/// <summary>
	/// Slot level direction: Down at 0, Normal at 1, Up at 2; Max is 3.
	/// </summary>
	public enum Slot_Level_Type
	{
		Down = 0,
		Normal,
		Up,
		Max
	}
	/// <summary>
	/// Where a slot lives: Equip, Inven or Shop, 0 to 2; Max is 3.
	/// </summary>
	public enum Slot_Type
	{
		Equip = 0,
		Inven,
		Shop,
		Max
	}
}
