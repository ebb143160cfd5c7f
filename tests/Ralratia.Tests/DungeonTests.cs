using System.Threading;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class DungeonTests
{
	// The server's last dungeon (page 2, slot 2), as a player takes it: RightButton asks the server for page 2, two
	// touches on the slot and the ticket popup's Yes spend a ticket and load the server's waves (GetPhase and
	// StageCompetitionStart), the fight clears it, StageCompetitionClear's base reward goes to the inventory.
	[Fact]
	public void LastDungeonIsClearedForItsReward()
	{
		using var device = new TempDevice();
		device.StartServer();
		ToSlot("hero1");
		Item ticket = ItemManager.instance.GetItem(200).Copy();   // the tickets as Main's GetTicket adds them
		ticket.BundleCount = 2;
		MyInfo.instance.AddItem(ticket);
		Utils.LoadLevelAsync("SelectDungeon");
		RunUntil("SelectDungeon");
		int exceptions = Player.Exceptions;
		Random.seed = 2;

		Run(60, "frames 1");   // page 1
		Run(60, "send DungeonSelect RightButton");
		Run(2, "touch Slot2");
		Run(2, "touch Slot2");
		Yes();
		RunUntil("PlayStage");
		Assert.Equal(1, MyInfo.instance.GetBundleCount(200));
		for (int i = 0; i < 300 && !GameManager.instance.Result.gameObject.active; i++)
		{
			Shell.Frames(10);
			Thread.Sleep(5);
		}
		Shell.Frames(100);

		Assert.Equal(1, MyInfo.instance.GetBundleCount(600));
		Assert.Equal(11, PlayerPrefs.GetInt("DungeonStage"));
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// A command, then frames until the server's answer (a request takes 1.5 s to connect).
	static void Run(int frames, string command)
	{
		Shell.Run(command);
		for (int i = 0; i < frames; i++)
		{
			Shell.Frames(1);
			Thread.Sleep(30);
		}
	}
}
