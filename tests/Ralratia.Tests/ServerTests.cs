using System;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class ServerTests
{
	// GameStart's first request, as GameStartUI makes it: NetworkManager dials the server stand-in (started here, on
	// the Android port that the host's vendor picks) through AsyncSocket, sends CSConnect, and the server answers
	// from the account that it creates for this device (with its three welcome mails, its ticket and day reward due).
	[Fact]
	public void InitUserInfoCreatesTheAccount()
	{
		using var device = new TempDevice();
		device.StartServer();
		Program.Start();
		Shell.Frames(1);
		Settings.instance._serverIP = "127.0.0.1";
		int exceptions = Player.Exceptions;

		Assert.Null(Request(NetworkProcess.InitUserInfo));
		Assert.Equal(exceptions, Player.Exceptions);
		ConnectInfo info = NetworkManager.instance._connectInfo;
		Assert.Equal(3, info._mail);
		Assert.Equal(1, info._entrance_Ticket);
		Assert.Equal(1, info._day_Reward);
	}

	// GameStart's name step, as GameStartUI sends it (CreateUserID with the typed name): a free name is given to this
	// phone's account; the same name from another phone (another android id) is refused with -16, which the client
	// reports through the error callback with the game's "already used" text.
	[Fact]
	public void CreateUserIDRefusesATakenName()
	{
		using var device = new TempDevice();
		device.StartServer();
		Start("android-one");
		Assert.Null(Request(NetworkProcess.CreateUserID, "hero1"));

		Start("android-two");
		Assert.Equal(Color.black + StringManager.instance.GetString(StringNum.Already_Use_ID) + "(-16)",
			Request(NetworkProcess.CreateUserID, "hero1"));

		static void Start(string androidId)
		{
			Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", androidId);
			Program.Start();
			Shell.Frames(1);
		}
	}

	// The account outlives the server's run: a name given in one run is what the next run's InitUserInfo answers
	// (GameStartUI writes that answer over the saved name), read back from the server's state folder.
	[Fact]
	public void AccountLastsBetweenServerRuns()
	{
		using var device = new TempDevice();
		for (int run = 0; run < 2; run++)
		{
			device.StartServer();
			Program.Start();
			Shell.Frames(1);
			Assert.Null(run == 0 ? Request(NetworkProcess.CreateUserID, "hero1") : Request(NetworkProcess.InitUserInfo));
			device.StopServer();
		}
		Assert.Equal("hero1", NetworkManager.instance._connectInfo._userID);
	}
}
