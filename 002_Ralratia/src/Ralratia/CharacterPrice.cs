/*
 * PvPWeight pairs each of HP, damage and damage reduction with an integer value type and a float
 * weight. CharacterPrice is an Item carrying a level, price type, price, index, equipment IDs and
 * an enchant value; its Copy returns null.
 */
using UnityEngine;

namespace Ralratia
{
	public class PvPWeight
	{
		public PvPWeight()
		{
		}
		
		public int ValueType_HP { get; set; }
		public float Weight_HP { get; set; }

		
		public int ValueType_DMG { get; set; }
		public float Weight_DMG { get; set; }
		
		public int ValueType_DR { get; set; }
		public float Weight_DR { get; set; }
	}
	
public class CharacterPrice : Item
{
	public CharacterPrice()
	{
	}
	
	public int Level { get; set; }
  public BuyPriceType PriceType { get; set; }
	public int Price { get; set; }
	public int Index { get; set; }

  public int WeaponID { get; set; }
  public int HelmetID { get; set; }
  public int ArmorID { get; set; }
  public int ShieldID { get; set; }

  public int Enchant { get; set; }

	public override Item Copy()
	{
		return null;
	}
}
}
