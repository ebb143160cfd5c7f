using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;

// A device folder of the test's own (RALRATIA_DEVICE, where the native stand-in keeps the game's files and the engine
// stand-in its PlayerPrefs), removed at the end, with the previous setting and phone (RALRATIA_ANDROID_ID, which a test
// may set for a player of its own) put back; and the server stand-in, when the test starts it, stopped at the end.
sealed class TempDevice : IDisposable
{
	readonly string previous = Environment.GetEnvironmentVariable("RALRATIA_DEVICE");
	readonly string previousPhone = Environment.GetEnvironmentVariable("RALRATIA_ANDROID_ID");
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "ralratia-device-" + Guid.NewGuid().ToString("N"));
	Process server;

	public TempDevice() => Environment.SetEnvironmentVariable("RALRATIA_DEVICE", Folder);

	// The server stand-in (built beside the tests) on the game's Android port (the one the host's vendor picks), the
	// carriers' billing ports and the state folder "server" of this device; returns once it listens.
	public void StartServer()
	{
		var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--port", NetworkManager.Android_Port.ToString(), "--state", Path.Combine(Folder, "server") })
			start.ArgumentList.Add(a);
		server = Process.Start(start);
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("GameServer: game on")) { }
		if (line == null)
			Assert.Fail("The server stand-in did not start: " + server.StandardError.ReadToEnd());
	}

	// The server's record of the account of that name, as its state file holds it (written before each answer).
	public JsonElement ServerUser(string name) =>
		JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder, "server", "state.json"))).RootElement.GetProperty("Users")
			.EnumerateObject().Select(u => u.Value).First(u => u.GetProperty("Name").GetString() == name);

	public void StopServer()
	{
		if (server == null) return;
		server.Kill(true);
		server.WaitForExit();
		server = null;
	}

	public void Dispose()
	{
		StopServer();
		Environment.SetEnvironmentVariable("RALRATIA_DEVICE", previous);
		Environment.SetEnvironmentVariable("RALRATIA_ANDROID_ID", previousPhone);
		if (Directory.Exists(Folder))
			Directory.Delete(Folder, true);
	}
}

// The steps that the tests take alike (with `using static Play;`).
static class Play
{
	// Frames until done, at most maxFrames, with a pause in each while a request's socket is open (for the server's answer).
	internal static void RunUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			Shell.Frames(1);
			if (NetworkManager.instance?._sock != null) Thread.Sleep(10);
		}
		Assert.True(done(), "not reached in " + maxFrames + " frames (level " + Application.loadedLevelName + ")");
	}

	internal static void RunUntil(string level, int maxFrames = 3000) => RunUntil(() => Application.loadedLevelName == level, maxFrames);

	// A start of the program through DataLoading to GameStart; with a name, first given to this phone's account on the
	// server, and GameStart's own requests then answered.
	internal static void ToGameStart(string name = null)
	{
		Program.Start();
		Shell.Frames(1);
		if (name != null)
			Assert.Null(Request(NetworkProcess.CreateUserID, name));
		Utils.LoadDataAsync("BGMManager");
		RunUntil("GameStart", 100);
		if (name == null) return;
		Shell.Frames(1);
		RunUntil(Idle);
	}

	// A new account of that name, through GameStart to its first slot's Opening, with the Tutorial done.
	internal static void ToSlot(string name)
	{
		ToGameStart(name);
		ToOpening();
		MyInfo.instance.Tutorial = 1;   // as the Tutorial saves it when it ends or is skipped
	}

	// GameStart's way into the game with the first slot (as GameStartUI takes it), through Loading to a new slot's Opening.
	internal static void ToOpening()
	{
		PlayerPrefs.SetInt("SelectSlot", 1);
		Utils.LoadLevelAsync("Main");
		RunUntil("Opening", 100);
	}

	// One request as the game's screens make it, with frames run until it ends: null when the done callback ran, the
	// client's message (retMessage) when the error callback ran.
	internal static string Request(params object[] request)
	{
		bool done = false;
		string error = null;
		NetworkManager.instance.CreateConnect(() => done = true, () => error = NetworkManager.instance.retMessage ?? "error", request);
		RunUntil(() => done || error != null);
		return error;
	}

	// No request open or waiting for its connect (NetworkManager.CreateConnect dials most of them 1.5 s later).
	internal static bool Idle() => NetworkManager.instance._sock == null && !NetworkManager.instance.IsInvoking("NetConnect");

	// The text of the newest open popup of the game's kind (Popup_Global and its subclasses).
	internal static string Popup() =>
		UnityEngine.Object.FindObjectsOfType(typeof(Popup_Global)).Cast<Popup_Global>().Select(p => p.Body.Text).LastOrDefault();

	// The player's yes or no in the open popup (its opening animation's end, the button, its closing animation's end).
	internal static void Yes() => Answer("YesButton");

	internal static void No() => Answer("NoButton");

	static void Answer(string button)
	{
		foreach (var method in new[] { "Event_Create_End", button, "Event_Delete_End" })
			Shell.Run("send Popup_Global " + method);
	}
}
