/*
 * Tests drive the menu scene through the base class's frames and simulated touches, and find each
 * button at the place where the toolkit laid out its sprite. Each test builds the menu through
 * Start, which runs one frame. OpenSetup adds a tap on the setup button and waits for the fade to
 * end, then empties the captured output. The checks read which sprites are shown, their disabled
 * flags, the stored preferences file and the printed output.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene's jobs and the rules they rest on, touching the buttons where the
/// toolkit placed them.
/// </summary>
public class MenuTests : Scene {
	GameObject menu;
	UIToolkit toolkit => menu.GetComponent<UIToolkit>();
	/// <summary>
	/// The file is read again on every access, so each check sees what has been written so far.
	/// </summary>
	string prefs => File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
	/// <summary>
	/// A sprite counts as shown while its alpha is above zero, so sprites still fading are
	/// included. Sorting by image name makes comparisons ignore the order of the sprites.
	/// </summary>
	string[] Shown() => toolkit.sprites.Where(s => s.alpha > 0).Select(s => s.image).OrderBy(i => i).ToArray();
	// The newest sprite showing that image: the switches are made again each time the screen opens.
	UISprite Sprite(string image) => toolkit.sprites.Last(s => s.image == image);

	void Start() {
		menu = Program.BuildMenu();
		// This one frame lets the toolkit place the sprites before a test reads their positions.
		Frames(1);
	}

	void Tap(string image) {
		UISprite s = Sprite(image);
		// Touch positions count y from the bottom, while sprite tops count from the top. With a
		// height of 720, a top of 100 and a height of 40, the tap lands at y = 720 − 100 − 20 =
		// 600.
		float x = s.left + s.width / 2, y = Screen.height - s.top - s.height / 2;
		Touches((x, y, TouchPhase.Began));
		Frames(1);
		Touches((x, y, TouchPhase.Ended));
		Frames(1);
		// Clearing the touches stops later frames from seeing the finger again.
		Touches();
	}

	void OpenSetup() {
		Start();
		Tap("setupUp.png");
		// Together with the two frames the tap runs, this waits out the 16 + 15 frames that the
		// opening test shows the screen needs to appear.
		Frames(31);
		output.GetStringBuilder().Clear();
	}

	[Fact]
	public void SetupScreenStartsHiddenAndScaledWithItsStoredSettings() {
		Screen.width = 1920;
		Start();
		Assert.Equal(new[] { "setupUp.png" }, Shown());
		Assert.Equal(192, Sprite("title.png").width, 3);
		Assert.Equal(120, Sprite("sliderBg.fw.png").width, 3);
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("Controls"));
		Assert.Equal(.7f, ((UISlider)Sprite("sliderBg.fw.png")).value);
	}

	[Fact]
	public void ArtIsScaledFor2560From2048Up() {
		Screen.width = 2048;
		Start();
		// At width 1920 the title is 192 wide, while at 2048 it is 102.4, so a different scale
		// applies from this width up.
		Assert.Equal(102.4f, Sprite("title.png").width, 3);
	}

	[Fact]
	public void SetupScreenOpensFromTheMainMenuWithTheStoredSwitches() {
		Start();
		PreviewLabs.PlayerPrefs.SetBool("Music", true);
		Tap("setupUp.png");
		Assert.Contains("play click", output.ToString());
		Assert.True(Sprite("setupUp.png").disabled);
		Frames(16);
		Assert.False(Sprite("menuUp.png").disabled);
		Assert.Equal(0, Sprite("menuUp.png").alpha);
		Frames(15);
		string[] screen = { "credits.png", "menuUp.png", "musicBy.png", "musicOffUp.png", "obrazo.png", "removeAdsUp.png",
			"sliderBg.fw.png", "sliderTitle.fw.png", "soundOnUp.png", "thanks.png", "title.png", "touchOnUp.png", "unity.png" };
		Assert.Equal(screen, Shown());
		Assert.All(screen.Where(i => i != "title.png"), i => Assert.False(Sprite(i).disabled));
	}

	[Fact]
	public void MenuButtonFadesTheScreenOutThenTheMainMenuIn() {
		OpenSetup();
		Tap("menuUp.png");
		Assert.Contains("play click", output.ToString());
		string[] links = { "menuUp.png", "obrazo.png", "unity.png", "musicBy.png", "removeAdsUp.png", "sliderTitle.fw.png", "sliderBg.fw.png" };
		Assert.All(links, i => Assert.True(Sprite(i).disabled));
		string[] switches = { "touchOnUp.png", "musicOnUp.png", "soundOnUp.png" };
		// The switches stay enabled for 14 frames after the tap and become disabled on the 15th,
		// once nothing is shown.
		Frames(14);
		Assert.All(switches, i => Assert.False(Sprite(i).disabled));
		Frames(1);
		Assert.All(switches, i => Assert.True(Sprite(i).disabled));
		Assert.Empty(Shown());
		Frames(1);
		Assert.False(Sprite("setupUp.png").disabled);
		Frames(15);
		Assert.Equal(1, Sprite("setupUp.png").alpha);
		Assert.Equal(new[] { "setupUp.png" }, Shown());
	}

	[Fact]
	public void ControlsSwitchStoresTheFlagAndTheFlightControlsFollow() {
		OpenSetup();
		Tap("touchOnUp.png");
		Assert.Contains("Controls=False", prefs);
		Assert.Contains("tiltOnUp.png", Shown());
		Program.BuildFlight();
		Frames(1);
		Assert.False(GameUIManager.touchControls);
	}

	[Fact]
	public void MusicAndSoundSwitchesToggleThroughTheMainCamera() {
		PreviewLabs.PlayerPrefs.SetBool("Sound", true);
		OpenSetup();
		// While Sound is stored as true, the listener volume is zero. Tapping the sound switch
		// stores false and sets the volume to one.
		Assert.Equal(0, AudioListener.volume);
		Tap("musicOnUp.png");
		Tap("soundOffUp.png");
		Assert.Contains("Music=True", prefs);
		Assert.Contains("Sound=False", prefs);
		Assert.True(GameObject.Find("Main Camera").GetComponent<SoundManager>().music.mute);
		Assert.Equal(1, AudioListener.volume);
		Assert.Contains("musicOffUp.png", Shown());
		Assert.Contains("soundOnUp.png", Shown());
	}

	[Fact]
	public void TiltSensitivityIsStoredOnQuitAndReadAtTheNextStart() {
		OpenSetup();
		UISprite slider = Sprite("sliderBg.fw.png");
		// A touch a quarter of the way across the slider sets the value to 0.25. That value is
		// only written to the file when Engine.Quit runs.
		Touches((slider.left + slider.width / 4, Screen.height - slider.top - slider.height / 2, TouchPhase.Began));
		Frames(1);
		Engine.Quit();
		Assert.Contains("TiltSensitivity=0.25", prefs);
		Start();
		Assert.Equal(.25f, ((UISlider)Sprite("sliderBg.fw.png")).value);
	}

	[Fact]
	public void LinkButtonsClickAndOpenTheirAddresses() {
		OpenSetup();
		foreach (string image in new[] { "obrazo.png", "unity.png", "musicBy.png", "removeAdsUp.png" }) Tap(image);
		string studio = "open https://play.google.com/store/apps/developer?id=Sample+Studio\n";
		// Each tap prints a click before its action. The first link and the last link both open
		// the same page.
		Assert.Equal("play click\n" + studio + "play click\nopen http://unity3d.com/\nplay click\nopen http://composer.example/\n"
			+ "play click\nCHARTBOOST - SHOW MORE APPS & CACHE\n" + studio, output.ToString());
	}
}
