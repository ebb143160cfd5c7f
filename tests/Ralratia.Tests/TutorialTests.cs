using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class TutorialTests
{
	// A new slot after its Opening plays the Tutorial through by the player's touches and drags (the README's run): each
	// step's hint follows the last, the fade's request pays the server's reward, and its popup's yes saves Tutorial=1
	// and leads to the Menu.
	[Fact]
	public void TheTutorialIsPlayedThroughToItsReward()
	{
		using var device = new TempDevice();
		device.StartServer();
		ToGameStart("hero1");
		ToOpening();
		Shell.Frames(5);
		Shell.Send(nameof(OpeningAniEvent), "CallEndOpening", null);
		RunUntil("Tutorial");
		int exceptions = Player.Exceptions;
		var hint = GameObject.Find("Text").GetComponent<SpriteText>();

		// Each step: the player's input, then the hint that the next step shows.
		(string[] input, string next)[] steps =
		{
			(new[] { "touch Knight(Clone)" }, "Tutorial_1"),
			(new[] { "touch Location0" }, "Tutorial_2"),
			(new[] { "drag Saint(Clone) Location1" }, "Tutorial_3"),
			(new[] { "touch AllButton", "touch Location2" }, "Tutorial_4"),
			(new[] { "touch PartySlot1", "touch Goblin0" }, "Tutorial_6"),
			(new[] { "touch PartySlot2" }, "Tutorial_7"),
			(new[] { "drag Saint(Clone) Knight(Clone)" }, "Tutorial_8"),
			(new[] { "touch Knight(Clone)", "touch Goblin1" }, "Tutorial_9"),
			(new[] { "drag Saint(Clone) PartySlot1" }, "Tutorial_10"),
			(new[] { "touch PartySlot1", "touch Knight/1", "touch Goblin2" }, "Tutorial_11"),
			(new[] { "touch SoulShotButton", "touch PartySlot1", "touch Goblin4" }, "Tutorial_13"),
		};
		foreach (var (input, next) in steps)
		{
			foreach (var line in input) Shell.Run(line);
			RunUntil(() => hint.Text == next);
		}
		RunUntil(() => MyInfo.instance.Cash == 10);   // the server's reward, with its popup
		Yes();
		RunUntil("Menu");
		Assert.Equal(1, MyInfo.instance.Tutorial);
		Assert.Equal(exceptions, Player.Exceptions);
	}
}
