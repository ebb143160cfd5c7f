using System.IO;
using System.Text;
using Host;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SaveTests
{
	// The common save (ALVIVEXPlayerPrefs slot 0, the file "data0" in the device folder through the native stand-in):
	// the gold that MyInfo saves is what MyInfo loads on the next start; a file whose section header does not add
	// up (name length + count length) is refused: the game exits.
	[Fact]
	public void SavedGoldLoadsOnTheNextStartAndATamperedSaveExits()
	{
		using var device = new TempDevice();
		Start();
		MyInfo.instance.Gold = 1234;

		Start();
		Assert.Equal(1234u, MyInfo.instance.Gold);
		Assert.False(Player.QuitRequested);

		string file = Path.Combine(device.Folder, "data0");
		string save = File.ReadAllText(file, Encoding.Latin1);
		Assert.Contains("ByteInfosCount\t16\t16", save);
		File.WriteAllText(file, save.Replace("ByteInfosCount\t16\t16", "ByteInfosCount\t16\t17"), Encoding.Latin1);
		Start();
		Assert.True(Player.QuitRequested);
	}

	static void Start()
	{
		Program.Start();
		Shell.Frames(1);
	}
}
