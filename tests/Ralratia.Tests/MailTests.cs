using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MailTests
{
	// The mail screen as Main's SelMail opens it: NetworkMailUI asks for the list (GetMailList) and makes a row of the
	// "UI/Mail/Mail" prefab for each of the new account's three mails; receiving the first (the get button, then yes
	// in its popup) takes it through GetMailDesc and its confirm, adds its 1000 gold and removes its row.
	[Fact]
	public void ReceivingTheGoldMailAddsItsGold()
	{
		using var device = new TempDevice();
		Process server = ServerTests.StartServer(NetworkManager.Android_Port, Path.Combine(device.Folder, "server"));
		try
		{
			Program.Start();
			Shell.Frames(1);
			Assert.Null(ServerTests.Request(NetworkProcess.CreateUserID, "hero1"));
			// The tables, as DataLoading loads them, to GameStart and its account request.
			Utils.LoadDataAsync("BGMManager");
			RunUntil(() => Application.loadedLevelName == "GameStart");
			Shell.Frames(1);
			RunUntil(() => NetworkManager.instance._sock == null);
			int exceptions = Player.Exceptions;
			uint gold = MyInfo.instance.Gold;

			Utils.LoadLevelAsync("NetworkMail");
			RunUntil(() => Application.loadedLevelName == "NetworkMail");
			var list = GameObject.Find("NetworkMail").GetComponentInChildren<UIScrollList>();
			RunUntil(() => list.Count == 3 && !InputManager.instance.Locked);

			Shell.Send(nameof(NetworkMailUI), "GetItemButtonEvent", null);
			Yes();
			RunUntil(() => list.Count == 2);
			Assert.Equal(gold + 1000, MyInfo.instance.Gold);
			Assert.Equal(exceptions, Player.Exceptions);
		}
		finally
		{
			server.Kill(true);
			server.WaitForExit();
		}
	}

	// The player's yes in the open popup (its opening animation's end, the button, its closing animation's end).
	static void Yes()
	{
		foreach (var method in new[] { "Event_Create_End", "YesButton", "Event_Delete_End" })
			Shell.Send(nameof(Popup_Global), method, null);
		Shell.Frames(1);
	}

	static void RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(30))
		{
			Shell.Frames(1);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}
}
