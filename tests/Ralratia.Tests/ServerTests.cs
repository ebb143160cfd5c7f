using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;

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
		Process server = StartServer(NetworkManager.Android_Port, Path.Combine(device.Folder, "server"));
		try
		{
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
		finally
		{
			server.Kill(true);
			server.WaitForExit();
		}
	}

	// GameStart's name step, as GameStartUI sends it (CreateUserID with the typed name): a free name is given to this
	// phone's account; the same name from another phone (another android id) is refused with -16, which the client
	// reports through the error callback with the game's "already used" text.
	[Fact]
	public void CreateUserIDRefusesATakenName()
	{
		using var device = new TempDevice();
		string previous = Environment.GetEnvironmentVariable("RALRATIA_ANDROID_ID");
		Process server = StartServer(NetworkManager.Android_Port, Path.Combine(device.Folder, "server"));
		try
		{
			Start("android-one");
			Assert.Null(Request(NetworkProcess.CreateUserID, "hero1"));

			Start("android-two");
			Assert.Equal(Color.black + StringManager.instance.GetString(StringNum.Already_Use_ID) + "(-16)",
				Request(NetworkProcess.CreateUserID, "hero1"));
		}
		finally
		{
			server.Kill(true);
			server.WaitForExit();
			Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", previous);
		}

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
		string state = Path.Combine(device.Folder, "server");
		for (int run = 0; run < 2; run++)
		{
			Process server = StartServer(NetworkManager.Android_Port, state);
			try
			{
				Program.Start();
				Shell.Frames(1);
				Assert.Null(run == 0 ? Request(NetworkProcess.CreateUserID, "hero1") : Request(NetworkProcess.InitUserInfo));
			}
			finally
			{
				server.Kill(true);
				server.WaitForExit();
			}
		}
		Assert.Equal("hero1", NetworkManager.instance._connectInfo._userID);
	}

	// One request as the game's screens make it, with frames run until it ends: null when the done callback ran, the
	// client's message (retMessage) when the error callback ran.
	internal static string Request(params object[] request)
	{
		bool done = false;
		string error = null;
		NetworkManager.instance.CreateConnect(() => done = true, () => error = NetworkManager.instance.retMessage ?? "error", request);
		var clock = Stopwatch.StartNew();
		while (!done && error == null && clock.Elapsed < TimeSpan.FromSeconds(30))
		{
			Shell.Frames(1);
			Thread.Sleep(10);
		}
		Assert.True(done || error != null, "no answer to " + request[0]);
		return error;
	}

	// The server stand-in (built beside the tests) on this game port, the carriers' billing ports and this state
	// folder; returns once it listens.
	internal static Process StartServer(int port, string state)
	{
		var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--port", port.ToString(), "--state", state })
			start.ArgumentList.Add(a);
		Process server = Process.Start(start);
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("GameServer: game on")) { }
		if (line == null)
			Assert.Fail("The server stand-in did not start on port " + port + ": " + server.StandardError.ReadToEnd());
		return server;
	}
}
