using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class LoadingTests
{
	// GameStart's way into the game, as GameStartUI takes it (the slot in "SelectSlot", then Utils.LoadLevelAsync("Main")):
	// Loading opens the slot; a new slot plays the Opening once, then a slot whose tutorial is not done goes to the
	// Tutorial. On the next start, with the tutorial done, it goes to the Menu with its tab scenes, the Main tab
	// chosen in "SelectMenu".
	[Fact]
	public void MainFromGameStartGoesToTheOpeningOnceThenTheTutorialUntilItIsDone()
	{
		using var device = new TempDevice();
		ToGameStart();
		ToOpening();
		Shell.Frames(1);
		Assert.Equal(1, MyInfo.instance.SlotNum);

		ToGameStart();
		Utils.LoadLevelAsync("Main");
		RunUntil("Tutorial", 100);
		MyInfo.instance.Tutorial = 1;   // as TutorialManager saves it when the tutorial ends

		ToGameStart();
		PlayerPrefs.SetInt("SelectMenu", 5);
		Utils.LoadLevelAsync("Main");
		RunUntil("Menu", 100);
		Shell.Frames(1);
		// (each Program.Start adds the host's level printer again: a level shows once for each)
		Assert.Equal(new[] { "Menu", "Main", "Inventory", "Shop", "SkillTree", "Party", "SelectStage" }, Shell.Levels);
		Assert.Equal(0, PlayerPrefs.GetInt("SelectMenu"));
	}
}
