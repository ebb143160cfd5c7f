using Host;
using UnityEngine;
using Xunit;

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
}
