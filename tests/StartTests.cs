using System;
using System.IO;
using Xunit;

/// <summary>
/// The start: the example program reads the scene's input line by line and quits at its end.
/// </summary>
public class StartTests : Scene {
	[Fact]
	public void StartRunsEachLineReportsWhatItCannotReadAndQuitsAtTheEnd() {
		Console.SetIn(new StringReader("frames 1\nhit Ground 0 2 0 0 1 0 0 0 0\nnonsense\nframes 1\n"));
		Program.Main(new[] { "flight" });
		Assert.Contains("cannot read: nonsense", output.ToString());
		Assert.Contains("soft hits 10 medium hits 0 grounded True", output.ToString());
		Console.SetIn(new StringReader("frames 1\n"));
		Program.Main(new[] { "menu" });
		Assert.Contains("setupUp.png 1.00 touch |", output.ToString());
		Assert.Contains("TiltSensitivity=0.7", File.ReadAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt")));
	}
}
