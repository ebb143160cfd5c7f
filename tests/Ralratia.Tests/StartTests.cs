using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

// The engine stand-in keeps its scenes in static state: tests that run the program share the "Engine" collection,
// so they never run at the same time.
[Collection("Engine")]
public class StartTests
{
	// The start as the host runs it: Init, then the Logo, whose clip sends Event_End, then the Title.
	[Fact]
	public void StartReachesTitle()
	{
		using var device = new TempDevice();
		Program.Start();
		Assert.Equal("Init", Application.loadedLevelName);

		Shell.Run("frames 1");
		Assert.Equal("Logo", Application.loadedLevelName);

		Shell.Run("send Logo_Ani Event_End");
		Shell.Run("frames 1");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(0, Player.Exceptions);
	}

	// GameStart's settings as a player uses them (SettingUI.OptionButtonsEvent): the music toggle turns the music off in
	// the save, and the push toggle turns push off in the save and on the server (Set_Push), whose answer enables the
	// toggle again. A data load that fails keeps the save.
	[Fact]
	public void SettingsToggleMusicAndPush()
	{
		using var device = new TempDevice();
		device.StartServer();
		ToGameStart("hero1");
		int exceptions = Player.Exceptions;
		var push = GameObject.Find("05Push0").GetComponent<UIStateToggleBtn>();

		Shell.Run("press 01BGM0");
		Shell.Run("press 05Push0");
		Assert.False(push.controlIsEnabled);
		RunUntil(() => push.controlIsEnabled);
		Assert.Equal(0, device.ServerUser("hero1").GetProperty("Push").GetInt32());

		// A data load (after the Live sign-in) that the server has no backup for fails and leaves the save on the device.
		for (int i = 0; i < 2; i++)
		{
			Shell.Run("send SettingUI DataLoadButtonEvent");
			Yes();
			Shell.Frames(1);
		}
		RunUntil(() => Popup()?.Contains(StringManager.instance.GetString(StringNum.No_BackUpData)) == true);
		Assert.True(ALVIVEXPlayerPrefs.instance.IsExist(0));
		Assert.Equal(exceptions, Player.Exceptions);

		Program.Start();   // the save as the next start reads it
		Shell.Frames(1);
		Assert.Equal(0, MyInfo.instance.BGM);
		Assert.Equal(0, MyInfo.instance.Push);
	}
}
