using System.Linq;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;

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
		PlayerPrefs.SetInt("SelectSlot", 1);
		Utils.LoadLevelAsync("Main");
		RunUntil("Opening");
		Shell.Frames(1);
		Assert.Equal(1, MyInfo.instance.SlotNum);

		ToGameStart();
		Utils.LoadLevelAsync("Main");
		RunUntil("Tutorial");
		MyInfo.instance.Tutorial = 1;   // as TutorialManager saves it when the tutorial ends

		ToGameStart();
		PlayerPrefs.SetInt("SelectMenu", 5);
		Utils.LoadLevelAsync("Main");
		RunUntil("Menu");
		Shell.Frames(1);
		// (each Program.Start adds the host's level printer again: a level shows once for each)
		Assert.Equal(new[] { "Menu", "Main", "Inventory", "Shop", "SkillTree", "Party", "SelectStage" }, Shell.Levels);
		Assert.Equal(0, PlayerPrefs.GetInt("SelectMenu"));
	}

	// A start of the program, through DataLoading to GameStart (as TableTests).
	static void ToGameStart()
	{
		Program.Start();
		Shell.Frames(1);
		Utils.LoadDataAsync("BGMManager");
		RunUntil("GameStart");
	}

	static void RunUntil(string level)
	{
		for (int i = 0; i < 100 && Application.loadedLevelName != level; i++)
			Shell.Frames(1);
		Assert.Equal(level, Application.loadedLevelName);
	}
}
