using System;
using System.IO;

// A device folder of the test's own (RALRATIA_DEVICE, where the native stand-in keeps the game's files and the engine
// stand-in its PlayerPrefs), removed at the end, with the previous setting put back.
sealed class TempDevice : IDisposable
{
	readonly string previous = Environment.GetEnvironmentVariable("RALRATIA_DEVICE");
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "ralratia-device-" + Guid.NewGuid().ToString("N"));

	public TempDevice() => Environment.SetEnvironmentVariable("RALRATIA_DEVICE", Folder);

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("RALRATIA_DEVICE", previous);
		if (Directory.Exists(Folder))
			Directory.Delete(Folder, true);
	}
}
