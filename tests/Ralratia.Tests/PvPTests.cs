using System;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class PvPTests
{
	// A quick match against the other player on the server: the lobby's GetMatchUser brings that player's party (sent by
	// its Main tab's PutClassData), the battle button's GetMatchUserConfirm opens PlayPvP, the countdown starts the fight,
	// and its end, won or lost, sends RegMatchResult, which the server counts for both players. The opponent's party
	// skill levels come one byte each at the end of its class data (MyInfo.SetPvPData): its HP one, not its gold one.
	[Fact]
	public void QuickMatchIsFoughtAndRecordedForBoth()
	{
		using var device = new TempDevice();
		device.StartServer();
		using (new TempDevice())   // the other player's phone
		{
			Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", "android-two");
			ToSlot("hero2");
			MyInfo.instance.SavePartySkillLevel(2, 3);   // the HP party skill, as its enchant popup raises it
			Assert.Null(Request(NetworkProcess.PutClassData));
		}
		Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", "android-one");
		ToSlot("hero1");
		Utils.LoadLevelAsync("PvP");
		RunUntil("PvP");
		int exceptions = Player.Exceptions;
		UnityEngine.Random.seed = 2;   // the spawns and hits of one fight, the same at each run

		Shell.Run("send PvP QuickButton");
		Shell.Run("send PvP Event_End_Match_Out");
		RunUntil(() => NetworkManager.instance._userInfo._user_id == "hero2" && Idle());
		Assert.Equal(0, UserInfo.instance.GetPartySkill(0).EnchantLv);
		Assert.Equal(3, UserInfo.instance.GetPartySkill(2).EnchantLv);
		Shell.Run("send PvP Event_End_Opposite_In");
		Shell.Frames(40);   // the VS effect's clip, which shows the battle button
		Shell.Run("send PvP BattleButton");
		RunUntil("PlayPvP");
		var game = GameManager.instance;
		RunUntil(() => (game.Result.gameObject.active || game.GameOver.gameObject.active) && Idle(), 6000);

		var one = device.ServerUser("hero1");
		var two = device.ServerUser("hero2");
		Assert.Equal(1, one.GetProperty("Win").GetInt32() + one.GetProperty("Lose").GetInt32());
		Assert.Equal(one.GetProperty("Win").GetInt32(), two.GetProperty("Lose").GetInt32());
		Assert.Equal(one.GetProperty("Lose").GetInt32(), two.GetProperty("Win").GetInt32());
		Assert.Equal(exceptions, Player.Exceptions);
	}
}
