/*
 * Builds menu screens, level overlays, logo and loading scenes, settings controllers and tip
 * objects, then drives them with keys, touches, SendMessage calls and saved prefs, and checks the
 * loaded scene, time scale, screen, quality, audio and GUI state. Scenes for loading by name are
 * registered through MenuTests.SceneList. The helpers click a named button through reflection,
 * hold a key for a time, and create transparent GUI textures for the tip objects.
 */
using System;
using UnityEngine;
using Xunit;

public class ScreenTests : World
{
	static readonly Color Gold = new Color(1f, 0.8f, 0f, 1f);

	/// <summary>
	/// Reads the public field named by button and passes its value to the method named button +
	/// "_Click".
	/// </summary>
	static void Click(MonoBehaviour ui, string button) { ui.SendMessage(button + "_Click", ui.GetType().GetField(button).GetValue(ui)); }

	static void Key(KeyCode key, float seconds = 0.02f)
	{
		Input.Press(key);
		Engine.Run(seconds);
		Input.Release(key);
	}

	static GUITexture Hud(string name)
	{
		var hud = new GameObject(name).AddComponent<GUITexture>();
		// The texture starts clear, so any alpha seen later was set by the component under check.
		hud.color = Color.clear;
		return hud;
	}

	[Theory]
	[InlineData(typeof(iGUICode_Pause))]
	[InlineData(typeof(iGUICode_01_Escape))]
	[InlineData(typeof(iGUICode_02_Balcons))]
	[InlineData(typeof(iGUICode_03_WhoAreYou))]
	[InlineData(typeof(iGUICode_04_GetMore))]
	[InlineData(typeof(iGUICode_05_Boring__Not_Really))]
	[InlineData(typeof(iGUICode_06_JumpTrainingRoom))]
	[InlineData(typeof(iGUICode_07_fly_baby_fly))]
	[InlineData(typeof(iGUICode_08_LaserIsSafe))]
	[InlineData(typeof(iGUICode_09_LearningLasers))]
	[InlineData(typeof(iGUICode_10_Laser_Flash))]
	[InlineData(typeof(iGUICode_11_Gravity_madnes))]
	[InlineData(typeof(iGUICode_12_good_chance_to_die))]
	[InlineData(typeof(iGUICode_13_InThePool))]
	public void EscapePausesAndEveryWayOutRunsTime(Type overlay)
	{
		// Each level creates its overlay with the container hidden. The pause overlay is checked
		// in the 07_fly_baby_fly level.
		MenuTests.SceneList(level: () => ((Behaviour)overlay.GetField("container1").GetValue(Scenes.Gui(overlay))).enabled = false);
		// Removing the nine characters "iGUICode_" gives the scene name, for example
		// iGUICode_01_Escape gives 01_Escape.
		string level = overlay == typeof(iGUICode_Pause) ? "07_fly_baby_fly" : overlay.Name.Substring(9);
		Engine.LoadNow(level);
		Func<MonoBehaviour> ui = () => (MonoBehaviour)GameObject.Find(overlay.Name).GetComponent(overlay);
		Func<bool> shown = () => ((Behaviour)overlay.GetField("container1").GetValue(ui())).enabled;
		Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(shown());
		float now = Time.time;
		Engine.Run(0.5f);
		// While paused, Time.time must not advance during half a second of engine time.
		Assert.Equal(now, Time.time);
		Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(shown());
		Key(KeyCode.Escape);
		// button1 resumes, button2 reloads the same level and destroys the old overlay, and
		// button3 loads Menu. All three leave timeScale at 1.
		Click(ui(), "button1");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(shown());
		Key(KeyCode.Escape);
		MonoBehaviour before = ui();
		Click(before, "button2");
		Engine.Frames(1);
		Assert.True(before == null);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Key(KeyCode.Escape);
		Click(ui(), "button3");
		Engine.Frames(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	static GameObject LevelButton(string name)
	{
		// Each button has a load-on-click component, a colour component, a sliced-sprite
		// background and a label reading "Level " plus its name.
		var button = new GameObject(name, typeof(ClickLoadLevel), typeof(UIButtonColor));
		new GameObject("Background", typeof(UISlicedSprite)).transform.parent = button.transform;
		var label = new GameObject("Label", typeof(UILabel));
		label.GetComponent<UILabel>().text = "Level " + name;
		label.transform.parent = button.transform;
		return button;
	}

	static void AssertColour(Color colour, string button)
	{
		GameObject b = GameObject.Find(button);
		// A button's state colour must appear in its hover colour, its pressed colour and its
		// background sprite.
		Assert.Equal(colour, b.GetComponent<UIButtonColor>().hover);
		Assert.Equal(colour, b.GetComponent<UIButtonColor>().pressed);
		Assert.Equal(colour, b.GetComponentInChildren<UISlicedSprite>().color);
	}

	[Fact]
	public void WebLevelButtonsShowTheirStateAndLoadNothingOffTheSite()
	{
		// Level 2 is current and opened, and stream 4 is at 30 percent.
		PlayerPrefs.SetInt("CurrentLevel", 2);
		PlayerPrefs.SetInt("Level2_Opened", 1);
		Engine.SetStreamProgress(4, 0.3f);
		MenuTests.SceneList(menu: () =>
		{
			LevelButton("1");
			LevelButton("3");
			// The second button "1" becomes the continue button. On the first frame it is renamed
			// "02" after the current level, relabelled Continue and moved from x = -90 to 0.
			GameObject resume = LevelButton("1");
			resume.AddComponent<ContinuePlaying>();
			resume.transform.localPosition = new Vector3(-90, 0, 0);
		});
		Engine.LoadNow("Menu");
		Engine.Frames(1);
		AssertColour(Gold, "1");
		AssertColour(Color.red, "3");
		// The continue button is blue while stream 4 is at 0.3 and turns gold once the stream
		// reaches 1.
		AssertColour(Color.blue, "02");
		GameObject resumed = GameObject.Find("02");
		Assert.Equal("Continue", resumed.GetComponentInChildren<UILabel>().text);
		Assert.Equal(0f, resumed.transform.localPosition.x);
		Engine.SetStreamProgress(4, 1f);
		Engine.Frames(1);
		AssertColour(Gold, "02");
		Assert.Equal("Continue", resumed.GetComponentInChildren<UILabel>().text);
		resumed.SendMessage("OnClick");
		GameObject.Find("1").SendMessage("OnClick");
		Engine.Frames(1);
		// Clicking the continue button and level 1 still leaves Menu loaded.
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void MoreGamesOpensLevelsAndPagesAndFinishTitleGoesToMenu()
	{
		MenuTests.SceneList(menu: () => { new GameObject("MoreGames", typeof(ClickMoreGames)); new GameObject("OurSite", typeof(ClickOurSite)); },
			level: () => new GameObject("Finish", typeof(FinishTitle)));
		Engine.LoadNow("Menu");
		// Loading the menu with these click objects opens levels 1 to 19 and leaves level 20
		// without a key.
		Assert.Equal(1, PlayerPrefs.GetInt("Level1_Opened"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level19_Opened"));
		Assert.False(PlayerPrefs.HasKey("Level20_Opened"));
		GameObject.Find("MoreGames").SendMessage("OnClick");
		GameObject.Find("OurSite").SendMessage("OnClick");
		Assert.Contains("ExternalEval: window.open('http://www.studio.example/games/','_blank')", Engine.Log);
		Assert.Contains("OpenURL: http://www.studio.example/", Engine.Log);
		Engine.LoadNow("13_InThePool");
		Engine.Frames(1);
		// Tab in the last level, with its finish title present, loads Menu.
		Key(KeyCode.Tab);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void FullscreenTakesTheSavedResolutionAndWindowedIs800x600()
	{
		PlayerPrefs.SetString("ResolutionSettings", "1280x720");
		MenuTests.SceneList(menu: () =>
		{
			new GameObject("MenuController", typeof(SwitchQualitySettings));
			new GameObject("Fullscreen", typeof(ClickFullscreen));
			new GameObject("Resolutions", typeof(UIPopupList), typeof(ResolutionController));
		});
		Engine.LoadNow("Menu");
		Engine.Frames(1);
		// The saved resolution is offered among the four listed sizes.
		Assert.Equal(new[] { "800x600", "1024x768", "1280x720", "1920x1080" }, GameObject.Find("Resolutions").GetComponent<UIPopupList>().items);
		GameObject click = GameObject.Find("Fullscreen");
		click.SendMessage("OnClick");
		Assert.True(Screen.fullScreen);
		// The first click switches to full screen at the saved 1280x720. The second click returns
		// to an 800x600 window.
		Assert.Equal((1280, 720), (Screen.width, Screen.height));
		click.SendMessage("OnClick");
		Assert.False(Screen.fullScreen);
		Assert.Equal((800, 600), (Screen.width, Screen.height));
	}

	[Theory]
	[InlineData(null, 3)]
	[InlineData("Fast", 2)]
	[InlineData("High", 4)]
	[InlineData("Ultra", 5)]
	public void QualityLevelComesFromItsSavedName(string saved, int level)
	{
		if (saved != null) PlayerPrefs.SetString("QualitySettings", saved);
		// Starting from level 0 means the result can only come from the controller reading the
		// saved name. With nothing saved, the level becomes 3.
		QualitySettings.SetQualityLevel(0);
		Engine.Build(() => new GameObject("MenuController", typeof(SwitchQualitySettings)));
		Engine.Frames(1);
		Assert.Equal(level, QualitySettings.GetQualityLevel());
	}

	[Theory]
	[InlineData(null, Portal.QualitySettings.Normal)]
	[InlineData("Fast", Portal.QualitySettings.Fast)]
	[InlineData("High", Portal.QualitySettings.High)]
	public void AudioAndControlsReadTheirPrefsOrDefaults(string quality, Portal.QualitySettings expected)
	{
		bool saved = quality != null;
		if (saved)
		{
			PlayerPrefs.SetString("PortalQualitySettings", quality);
			PlayerPrefs.SetInt("GunReflection", 1);
			PlayerPrefs.SetInt("InvertAxis", 1);
			PlayerPrefs.SetFloat("MouseSensitivity", 2.5f);
			PlayerPrefs.SetFloat("MusicVolume", 1f);
			PlayerPrefs.SetFloat("MasterVolume", 0.5f);
			PlayerPrefs.SetInt("Mute", 1);
		}
		AudioSource song = null;
		GunPortalMouseController gun = null;
		Engine.Build(() =>
		{
			song = new GameObject("Song", typeof(AudioSource)).audio;
			song.transform.parent = new GameObject("Music").transform;
			new GameObject("Audio", typeof(AudioController));
			gun = new GameObject("Gun").AddComponent<GunPortalMouseController>();
		});
		Engine.Frames(1);
		// The saved volumes give 0.4 and the defaults give 0.2.
		Assert.Equal(saved ? 0.4 : 0.2, song.volume, 5);
		Assert.Equal(saved, song.mute);
		Assert.Equal((int)expected, gun.PortalQualitySettings);
		Assert.Equal(saved, gun.GunReflection);
		Assert.Equal(saved, gun.InvertAxis);
		// Without saved prefs, the gun reads Normal quality, no reflection, no axis inversion and
		// a sensitivity of 1.5.
		Assert.Equal(saved ? 2.5f : 1.5f, gun.MouseSensitivity);
	}

	[Fact]
	public void LoadingScreenShowsThePercentThenOpensTheNextScene()
	{
		MenuTests.SceneList(loading: () => new GameObject("Progress", typeof(GUIText), typeof(DownloadingProgress)));
		Engine.SetStreamProgress(2, 1f);
		Engine.SetStreamProgress(3, 0.5f);
		Engine.LoadNow("loading");
		Engine.Frames(2);
		// With stream 2 complete and stream 3 at half, the text reads 55 %. The loading scene
		// stays until stream 3 completes, and then Menu opens.
		Assert.Equal("55 %", GameObject.Find("Progress").guiText.text);
		Assert.Equal("loading", Application.loadedLevelName);
		Engine.SetStreamProgress(3, 1f);
		Engine.Frames(1);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void StudioLogoRunsItsTimelineThenLoadsTheNextScene()
	{
		LogoController logo = null;
		MenuTests.SceneList(logo: () =>
		{
			new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
			logo = new GameObject("Logo", typeof(AudioSource), typeof(BloomAndLensFlares), typeof(Vignetting)).AddComponent<LogoController>();
			logo.balf = logo.GetComponent<BloomAndLensFlares>();
			logo.vef = logo.GetComponent<Vignetting>();
			logo.audio.clip = new AudioClip { length = 8f };
			logo.Boom = new GameObject("Boom", typeof(AudioSource)).audio;
			logo.Boom.clip = new AudioClip();
		});
		Engine.LoadNow("logo");
		Engine.Run(2.2f);
		// The timeline sends fadeIn by 2.2 seconds, with nothing to receive it. The music starts
		// between 2.2 and 2.4 seconds, and by 3.0 seconds the bloom settings are set.
		Assert.Contains("Error: SendMessage fadeIn has no receiver!", Engine.Log);
		Assert.Empty(logo.audio.played);
		Engine.Run(0.2f);
		Assert.Single(logo.audio.played);
		Engine.Run(0.6f);
		Assert.Equal(0.5, logo.balf.lensflareThreshhold, 2);
		Assert.Equal(0.6, logo.balf.sepBlurSpread, 2);
		Assert.Empty(logo.Boom.played);
		Engine.Run(0.9f);
		// The boom sounds between 3.0 and 3.9 seconds together with a chromatic aberration of 120.
		// fadeOut is sent by 9.3 seconds, and loading follows by 9.5.
		Assert.Single(logo.Boom.played);
		Assert.Equal(120f, logo.vef.chromaticAberration);
		Engine.Run(5.4f);
		Assert.Contains("Error: SendMessage fadeOut has no receiver!", Engine.Log);
		Assert.Equal("logo", Application.loadedLevelName);
		Engine.Run(0.2f);
		Assert.Equal("loading", Application.loadedLevelName);
	}

	[Fact]
	public void AndroidLogoFadesPlaysLoadsTheMenuAndATouchPassesIt()
	{
		LogoControllerNorvalio logo = null;
		MenuTests.SceneList(logo: () =>
		{
			logo = new GameObject("Logo", typeof(AudioSource), typeof(PassLogo)).AddComponent<LogoControllerNorvalio>();
			logo.sound = new AudioClip();
		});
		Engine.LoadNow("logo");
		Engine.Run(0.9f);
		Assert.Empty(logo.audio.played);
		// At 0.9 seconds the GUI alpha is 0.73 and the sound has not played. It plays by 1.1
		// seconds, and the alpha is down to 0.3 by 8.1 seconds.
		Assert.Equal(0.73, GUI.color.a, 2);
		Engine.Run(0.2f);
		Assert.Equal(new[] { logo.sound }, logo.audio.played);
		Engine.Run(7f);
		Assert.Equal(0.3, GUI.color.a, 1);
		Engine.Run(1f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Engine.LoadNow("logo");
		Engine.Frames(1);
		// A touch in its Began phase skips the logo and loads the loading scene straight away.
		Input.SetTouches(new Touch { phase = TouchPhase.Began });
		Engine.Frames(1);
		Assert.Equal("loading", Application.loadedLevelName);
	}

	[Fact]
	public void CursorIsHiddenAndTipsFollowKeysAndTriggers()
	{
		TipController tips = null;
		Engine.Build(() =>
		{
			new GameObject("Cursor", typeof(CursorController));
			tips = new GameObject("Tips", typeof(TipController)).GetComponent<TipController>();
			tips.tips = new[] { Hud("Walk"), Hud("Carry"), Hud("SlowMotion"), Hud("Zoom") };
		});
		Func<int, double> alpha = i => tips.tips[i].color.a;
		Action<int> trigger = layer => tips.SendMessage("OnTriggerEnter", new GameObject("Zone") { layer = layer }.AddComponent<BoxCollider>());
		Engine.Run(0.9f);
		Assert.False(Screen.showCursor);
		Assert.Equal(0, alpha(0));
		Engine.Run(1.1f);
		// Tip 0 fades in between 0.9 and 2.0 seconds. Holding W hides it and shows tip 1, and E
		// hides tip 1.
		Assert.Equal(0.33, alpha(0), 3);
		Key(KeyCode.W, 1.5f);
		Assert.Equal(0, alpha(0));
		Assert.Equal(0.33, alpha(1), 3);
		Key(KeyCode.E, 1.5f);
		Assert.Equal(0, alpha(1));
		Assert.Equal(0, alpha(2));
		// Tip 2 appears only after a trigger on layer 10. Q then hides it and shows tip 3, which a
		// negative scroll hides.
		trigger(10);
		Engine.Run(1f);
		Assert.Equal(0.33, alpha(2), 3);
		Key(KeyCode.Q);
		trigger(0);
		Engine.Run(1.5f);
		Assert.Equal(0, alpha(2));
		Assert.Equal(0.33, alpha(3), 3);
		Input.SetAxis("Mouse ScrollWheel", -0.1f);
		Engine.Run(1f);
		Assert.Equal(0, alpha(3));
	}

	[Fact]
	public void AndroidTipsShowOnceWhenThePlayerComesNear()
	{
		TipsAndroid tip = null;
		TipsAndroid2 zone = null;
		GameObject player = null;
		Engine.Build(() =>
		{
			player = new GameObject("Player") { tag = "Player" };
			player.transform.position = new Vector3(10, 0, 0);
			zone = new GameObject("Zone").AddComponent<TipsAndroid2>();
			zone.Gui = Hud("Hint");
			zone.knopka = Hud("Button");
			tip = new GameObject("ButtonTip").AddComponent<TipsAndroid>();
			tip.Gui1 = Hud("ButtonHint");
			tip.Guipoint = zone.knopka;
		});
		Engine.Run(2f);
		// With the player 10 units away, the button sits at x = 5 and both hints stay clear.
		Assert.Equal(5f, zone.knopka.transform.position.x);
		Assert.Equal(0f, zone.Gui.color.a);
		Assert.Equal(0f, tip.Gui1.color.a);
		player.transform.position = Vector3.zero;
		Engine.Run(0.5f);
		// Half a second after the player reaches the origin, the button has moved to x = 0.5 and
		// both hints are partly shown.
		Assert.Equal(0.5f, zone.knopka.transform.position.x);
		Assert.Equal(0.1, zone.Gui.color.a, 2);
		Assert.Equal(0.25, tip.Gui1.color.a, 2);
		Engine.Run(4f);
		Assert.Equal(0f, zone.Gui.color.a);
		Assert.Equal(0.5f, tip.Gui1.color.a);
		// By 4.5 seconds the zone hint is clear while the button hint is at 0.5. Two seconds later
		// both are clear and stay that way.
		Engine.Run(2f);
		Assert.Equal(0f, tip.Gui1.color.a);
		Assert.Equal(0f, zone.Gui.color.a);
	}
}
