/*
 * Holds enchant tables for skills. SkillEnchantData and PartySkillEnchantData are plain value
 * rows. PartySkillInfo looks up its EnchantDats list by EnchantLv to give the current level's
 * value and the next level's costs.
 */
using System;
using System.Collections.Generic;

namespace Ralratia
{
	public struct SkillEnchantData
	{
		public int SucessRate { get; set; }
		public int FailRate { get; set; }
		public int GoldPrice { get; set; }
		public int CashPrice { get; set; }
		public int CashIndex { get; set; }
		public int UseScrollCount { get; set; }
	}

	public struct PartySkillEnchantData
	{
		public int Value { get; set; }
		public int Gold { get; set; }
		public int Cash { get; set; }
		public int Index { get; set; }
	}

	public class PartySkillInfo
	{
		public List<PartySkillEnchantData> EnchantDats;

		public PartySkillType SkillType { get; set; }
		public PartySkillValueType ValueType { get; set; }
		public string Name { get; set; }
		public string Icon { get; set; }
		public string Script { get; set; }
		public int EnchantLv { get; set; }
		public float Value
		{
			get
			{
				// EnchantLv is 1-based here, so it reads EnchantDats[EnchantLv - 1]. A level of 0
				// or above Count gives 0. A stored Percentage value of 15 returns 0.15.
				if (0 < EnchantLv && EnchantLv <= EnchantDats.Count)
				{
					float v = (float)EnchantDats[EnchantLv - 1].Value;
					if (ValueType == PartySkillValueType.Percentage)
					{
						v *= 0.01f;
					}
					return v;
				}
				return 0f;
			}
		}
		/// <summary>
		/// Cash, Index and Gold read EnchantDats[EnchantLv], the row for the next level. At the
		/// last level (EnchantLv == Count) no row exists, and -1 is returned.
		/// </summary>
		public int Cash
		{
			get
			{
				if (EnchantLv < EnchantDats.Count)
				{
					return EnchantDats[EnchantLv].Cash;
				}
				return -1;
			}
		}
		public int Index
		{
			get
			{
				if (EnchantLv < EnchantDats.Count)
				{
					return EnchantDats[EnchantLv].Index;
				}
				return -1;
			}
		}
		public int Gold
		{
			get
			{
				if (EnchantLv < EnchantDats.Count)
				{
					return EnchantDats[EnchantLv].Gold;
				}
				return -1;
			}
		}

		/// <summary>
		/// The copy starts at level 0 and gets its enchant rows from CharacterSkillManager for
		/// SkillType, not from this instance's list.
		/// </summary>
		public PartySkillInfo Copy()
		{
			return new PartySkillInfo
			{
				SkillType = this.SkillType,
				ValueType = this.ValueType,
				Name = this.Name,
				Icon = this.Icon,
				Script = this.Script,
				EnchantLv = 0,
				EnchantDats = CharacterSkillManager.instance.GetPartySkillEnchantData(SkillType)
			};
		}

	}
}
