using System.Linq;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class MercenaryTests
{
	// The Mercenary screen with two players on the server stand-in: rival2's party put on the server as the Menu puts it,
	// rival2 made hero1's friend as PvP's match and AddFriendButton make it; PartyFriend's list row fetches rival2's
	// party, hero1's Knight is released and rival2's Knight joins. Stage 1-1 (its friend ticket paid) is then cleared by
	// that Knight beside hero1's Saint, who heals and never attacks.
	[Fact]
	public void FriendsHeroJoinsThePartyAndClearsStageOne()
	{
		using var device = new TempDevice();
		device.StartServer();
		using (new TempDevice())
		{
			ToNotice("rival2");
			MyInfo.instance.SlotNum = 1;
			Assert.Null(Request(NetworkProcess.PutClassData));
		}
		ToNotice("hero1");
		Assert.Null(Request(NetworkProcess.GetMatchUser, (byte)0, "", "", (byte)0));
		Assert.Null(Request(NetworkProcess.PutMatchUser));
		MyInfo.instance.SlotNum = 1;
		MyInfo.instance.Tutorial = 1;
		Item tickets = ItemManager.instance.GetItem(200).Copy();   // as the Main tab's ticket request gives them
		tickets.BundleCount = 3;
		MyInfo.instance.AddItem(tickets);
		Utils.LoadLevelAsync("PartyFriend");
		RunUntil("PartyFriend", 100);
		int exceptions = Player.Exceptions;

		var screen = (PartyFriend)Object.FindObjectOfType(typeof(PartyFriend));
		RunUntil(() => screen.List_Friend.Count > 0);
		Shell.Run("press 0");   // the first row, selected from the start: rival2's party fetched
		RunUntil(() => screen.Info_Box.active);
		Shell.Run("send PartyFriend ReleaseButton");
		Yes();
		Shell.Frames(1);
		Shell.Run("send PartyFriend ChangeButton");
		Assert.True(MyInfo.instance.GetPartyFriend() is { ID: ClassType.Knight });

		NetworkManager.instance._connectInfo = new ConnectInfo();   // the server's answer to the connection (no mail)
		Shell.Run("send PartyFriend MenuButton");
		RunUntil("Menu", 100);
		Shell.Frames(2);
		Shell.Run("send Main SelPlay");
		Shell.Frames(30);
		Random.seed = 2;   // the spawns, hits and drops of one fight, the same at each run
		Shell.Run("touch StageSlots0");
		Shell.Frames(5);
		Yes();
		RunUntil("PlayStage", 100);
		Assert.Equal(2, MyInfo.instance.GetBundleCount(200));
		for (int i = 0; i < 100 && !GameManager.instance.Result.gameObject.active; i++)
		{
			var far = Object.FindObjectsOfType(typeof(UnitMonster)).Cast<UnitMonster>().FirstOrDefault(m => m.Trans.localPosition.x < GameManager.instance.LimitPosMinX);
			if (far != null) Shell.Run("drag Knight(Clone) " + far.name);
			Shell.Frames(20);
		}
		Assert.Equal(1, MyInfo.instance.HightestPlayStage);
		Assert.Equal(exceptions, Player.Exceptions);

		// A player of this name on a phone of its own, to GameStart and its first requests' end (the server's notice).
		static void ToNotice(string name)
		{
			System.Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", "android-" + name);
			ToGameStart(name);
			RunUntil(() => Object.FindObjectOfType(typeof(Popup_Global)) != null);
		}
	}

	// Two friends on the server, rival2 with its whole party and rival3 with one hero: rival2's party opened from the
	// list, its second hero picked, the party closed, then rival3's party opened. Its one hero is shown, with no error.
	[Fact]
	public void AFriendsShorterPartyOpensAfterAnotherFriendsSecondHero()
	{
		using var device = new TempDevice();
		device.StartServer();
		foreach (string rival in new[] { "rival2", "rival3" })
			using (new TempDevice())
			{
				System.Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", "android-" + rival);
				ToGameStart(rival);
				RunUntil(() => Object.FindObjectOfType(typeof(Popup_Global)) != null);
				MyInfo.instance.SlotNum = 1;
				if (rival == "rival3")
					MyInfo.instance.RemoveParty(1);
				Assert.Null(Request(NetworkProcess.PutClassData));
			}
		System.Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", "android-hero1");
		ToGameStart("hero1");
		RunUntil(() => Object.FindObjectOfType(typeof(Popup_Global)) != null);
		foreach (string rival in new[] { "rival2", "rival3" })
		{
			Assert.Null(Request(NetworkProcess.GetMatchUser, (byte)2, rival, "", (byte)0));   // the choice match, by name
			Assert.Null(Request(NetworkProcess.PutMatchUser));
		}
		MyInfo.instance.SlotNum = 1;
		Utils.LoadLevelAsync("PartyFriend");
		RunUntil("PartyFriend", 100);
		int exceptions = Player.Exceptions;

		var screen = (PartyFriend)Object.FindObjectOfType(typeof(PartyFriend));
		RunUntil(() => screen.List_Friend.Count > 1);
		Shell.Run("press 0");   // rival2's party
		RunUntil(() => screen.Info_Box.active && Idle());
		Shell.Run("send PartyFriend Event_End_All_In");
		Assert.True(UserInfo.instance.PartyCount > 1);
		Shell.Run("touch FriendSlots1");
		Shell.Run("send PartyFriend BackButton");
		Shell.Run("send PartyFriend Event_End_All_Out");
		Shell.Run("press 1");
		Shell.Run("press 1");   // rival3's party
		RunUntil(Idle);
		Assert.Equal(1, UserInfo.instance.PartyCount);
		Assert.Equal(exceptions, Player.Exceptions);
		Assert.True(screen.Info_Box.active);
	}
}
