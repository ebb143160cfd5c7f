using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class MenuTests
{
	// The skill tree tab as a player uses it: the Knight's skill set (picked by the class name), skill 1 selected, its
	// enchant button, then the enchant popup's button with the level's gold: the first level's roll always succeeds
	// (SkillEnchantData), so when the effect's clip ends the gold falls by its price and the level rises; the next level's
	// price is not covered.
	[Fact]
	public void SkillTreeEnchantsASkillWithGold()
	{
		using var device = new TempDevice();
		ToTab("SkillTree");
		int exceptions = Player.Exceptions;   // (the Main tab's, without the server's first answer)
		MyInfo.instance.Gold = 500;
		Shell.Run("send SkillTree SelSkill_1");
		Shell.Run("send SkillTree SelSkill_1");
		Shell.Run("send SkillTree EnchantButton");
		Shell.Frames(1);
		Shell.Run("touch Popup_Enchant_Prefab(Clone)/Button_Enchant");
		Shell.Frames(60);
		Assert.Equal(0u, MyInfo.instance.Gold);
		Assert.Equal(1, MyInfo.instance.GetPartyCharacter(0).GetSkill(1).SkillEnchant);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The inventory tab: a +1 Knight weapon in the bag (its icon names the Knight and the weapon slot), selected and equipped
	// by the slot's button, which puts the worn one in the bag; then the worn one dragged from the bag onto the weapon slot.
	[Fact]
	public void InventoryEquipsByButtonAndByDrag()
	{
		using var device = new TempDevice();
		ToTab("Inventory", my =>
		{
			var weapon = (EquipItem)ItemManager.instance.GetItem(1121).Copy();
			weapon.EnchantLV = 1;
			my.AddItem(weapon);
		});
		int exceptions = Player.Exceptions;
		Character knight = MyInfo.instance.GetPartyCharacter(0);
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory EquipButton");
		Assert.Equal(1, knight.GetSlotItem(ItemSlotType.Weapon).EnchantLV);
		Shell.Frames(30);
		Shell.Run("drag Inven_Slot_1 Equip_Slot_3");
		Assert.Equal(0, knight.GetSlotItem(ItemSlotType.Weapon).EnchantLV);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The party tab: a touch on a side hero of the carousel brings it to the centre, a touch on the centred one (in the party)
	// opens its party panel, whose release takes it out of the party.
	[Fact]
	public void PartyReleasesAHeroChosenOnTheCarousel()
	{
		using var device = new TempDevice();
		ToTab("Party");
		int exceptions = Player.Exceptions;
		Shell.Run("touch Character/Saint");
		Shell.Frames(30);
		Shell.Run("touch Character/Saint");
		Shell.Run("send Party ReleaseButton");
		Assert.Equal(1, MyInfo.instance.PartyCount);
		Assert.True(MyInfo.instance.GetPartyIndexFromID(ClassType.Saint) < 0);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// Through DataLoading to GameStart, then with the first slot (new, with what the test puts in it) to the Menu with this
	// tab chosen (Loading's way).
	static void ToTab(string tab, System.Action<MyInfo> slot = null)
	{
		ToGameStart();
		Shell.Frames(1);
		MyInfo.instance.SlotNum = 1;   // a new slot, as Loading opens it
		slot?.Invoke(MyInfo.instance);
		Utils.LoadLevelAsync(tab);
		RunUntil(() => Shell.Levels.Count >= 7, 100);
		Shell.Frames(2);
	}
}
