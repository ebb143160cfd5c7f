using System.Globalization;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class TableTests
{
	// The first start's DataLoading step, as the Title starts it: every data manager's scene from the host's scene
	// table, each manager given its shipped tables and loading them, then GameStart. Each manager's own Load()
	// answers whether all of its tables loaded (the others cache their result; BuffManager's is called by no one else).
	[Fact]
	public void DataLoadingLoadsEveryTable()
	{
		using var device = new TempDevice();
		Program.Start();
		Shell.Frames(1);
		int exceptions = Player.Exceptions;

		Utils.LoadDataAsync("BGMManager");
		RunUntil("GameStart", 100);
		Assert.Equal(exceptions, Player.Exceptions);
		Assert.True(ItemManager.instance.Load());
		Assert.True(CharacterManager.instance.Load());
		Assert.True(CharacterSkillManager.instance.Load());
		Assert.True(MonsterManager.instance.Load());
		Assert.True(MonsterSkillManager.instance.Load());
		Assert.True(MonsterAIManager.instance.Load());
		Assert.True(AreaManager.instance.Load());
		Assert.True(PvPSkillManager.instance.Load());
		Assert.True(PvPAIManager.instance.Load());
		Assert.True(StringManager.instance.Load());
		Assert.True(TipStringManager.instance.Load());
		Assert.True(TutorialStringManager.instance.Load());
		Assert.True(BuffManager.instance.Load());

		Assert.NotNull(ItemManager.instance.GetItem(200));   // the ticket
		Assert.Contains(ItemManager.instance.GetItemFromCatagory(ItemManager.ItemCatagory.EquipItem).Values,
			i => ((EquipItem)i).InitialEquip == ClassType.Knight && ((EquipItem)i).EquipPart == EquipItem.EquipPartType.Weapon);
		Assert.False(string.IsNullOrEmpty(StringManager.instance.GetString(StringNum.Request_UserInfo)));
	}

	// The same start on a device whose language writes decimals with a comma (German): the tables' decimals, written
	// with a point, load as they do elsewhere (the Knight's ConFactor 2.0 in Char).
	[Fact]
	public void DataLoadingReadsDecimalsUnderACommaCulture()
	{
		using var device = new TempDevice();
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Program.Start();
			Shell.Frames(1);
			Utils.LoadDataAsync("BGMManager");
			RunUntil("GameStart", 100);
			Assert.Equal(2.0f, CharacterManager.instance.GetCharacter(ClassType.Knight).ConFactor);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
