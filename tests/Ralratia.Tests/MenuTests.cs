using Host;
using Ralratia;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MenuTests
{
	// The skill tree tab as a player uses it: the Knight's skill set (picked by the class name), skill 1 selected, its
	// enchant button, then the enchant popup's button with the level's gold: the first level's roll always succeeds
	// (SkillEnchantData), so the gold falls by its price and the level rises; the next level's price is not covered.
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
		Shell.Run("send Popup_Enchant Enchant_End");
		Assert.Equal(0u, MyInfo.instance.Gold);
		Assert.Equal(1, MyInfo.instance.GetPartyCharacter(0).GetSkill(1).SkillEnchant);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// Through DataLoading to GameStart, then with the first slot (new) to the Menu with this tab chosen (Loading's way).
	static void ToTab(string tab)
	{
		Program.Start();
		Shell.Frames(1);
		Utils.LoadDataAsync("BGMManager");
		for (int i = 0; i < 100 && Application.loadedLevelName != "GameStart"; i++)
			Shell.Frames(1);
		Shell.Frames(1);
		MyInfo.instance.SlotNum = 1;   // a new slot, as Loading opens it
		Utils.LoadLevelAsync(tab);
		for (int i = 0; i < 100 && Shell.Levels.Count < 7; i++)
			Shell.Frames(1);
		Shell.Frames(2);
	}
}
