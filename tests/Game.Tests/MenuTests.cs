/*
 * Tests the main menu's iGUI code against saved PlayerPrefs. Loading the Menu scene reads sound,
 * portal quality, graphics quality, mouse sensitivity, current level and opened levels into the
 * widgets. The click and change handlers write those values back, quit, or load a level by name.
 * The constructor registers the scene list and builds the Menu scene with fixed widget defaults;
 * each test opens it with Open and reads it one frame later.
 */
using System;
using iGUI;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
	/// <summary>
	/// Level scene names in build order; entry i is scene i + 3 in SceneList.
	/// </summary>
	internal static readonly string[] Levels = { "01_Escape", "02_Balcons", "03_WhoAreYou", "04_GetMore", "05_Boring__Not_Really", "06_JumpTrainingRoom",
		"07_fly_baby_fly", "08_LaserIsSafe", "09_LearningLasers", "10_Laser_Flash", "11_Gravity_madnes", "12_good_chance_to_die", "13_InThePool" };

	// The build's scene list: 0 logo, 1 loading, 2 Menu, 3.. the levels.
	internal static void SceneList(Action logo = null, Action loading = null, Action menu = null, Action level = null)
	{
		// Each null action is replaced by an empty delegate, so every scene still loads.
		Engine.RegisterScene("logo", logo ?? delegate { });
		Engine.RegisterScene("loading", loading ?? delegate { });
		Engine.RegisterScene("Menu", menu ?? delegate { });
		foreach (string name in Levels) Engine.RegisterScene(name, level ?? delegate { });
	}

	public MenuTests()
	{
		// These scene defaults must be overridden by the loaded prefs: label Play, list indexes 3
		// and 1, stars 2 to 13 off, and looping music already playing.
		SceneList(menu: () =>
		{
			var m = (iGUICode_Menu)Scenes.Gui(typeof(iGUICode_Menu));
			m.button1.label.text = "Play";
			m.dropDownList1.selectedIndex = 3;
			m.dropDownList2.selectedIndex = 1;
			for (int k = 2; k <= 13; k++) Star(m, k).enabled = false;
			m.Soun = new GameObject("Music", typeof(AudioSource)).audio;
			m.Soun.clip = new AudioClip();
			m.Soun.loop = true;
			m.Soun.Play();
		});
	}

	/// <summary>
	/// Finds the public field named star plus k by reflection, so k must name an existing field.
	/// </summary>
	static iGUIImage Star(iGUICode_Menu m, int k) { return (iGUIImage)typeof(iGUICode_Menu).GetField("star" + k).GetValue(m); }

	static iGUICode_Menu Open()
	{
		Engine.LoadNow("Menu");
		// One frame lets the menu script read the prefs before the widgets are checked.
		Engine.Frames(1);
		return iGUICode_Menu.getInstance();
	}

	[Fact]
	public void MenuOpensWithSavedSettings()
	{
		// Sound 1 means off, so the switch is off and the music stops. "High" maps to index 2,
		// CurrentLevel 3 turns Play into Continue, and Level2_Opened lights star2 only.
		PlayerPrefs.SetInt("Sound", 1);
		PlayerPrefs.SetString("PortalQualitySettings", "High");
		PlayerPrefs.SetInt("Quality", 4);
		PlayerPrefs.SetFloat("MouseSensitivity", 0.7f);
		PlayerPrefs.SetInt("CurrentLevel", 3);
		PlayerPrefs.SetInt("Level2_Opened", 1);
		var m = Open();
		Assert.False(m.switch1.value);
		Assert.False(m.Soun.isPlaying);
		Assert.Equal(2, m.dropDownList2.selectedIndex);
		Assert.Equal(4, m.dropDownList1.selectedIndex);
		Assert.Equal(0.7f, m.floatHorizontalSlider1.value);
		Assert.Equal("Continue", m.button1.label.text);
		Assert.True(m.star2.enabled);
		Assert.False(m.star3.enabled);
	}

	[Fact]
	public void NothingSavedOpensWithSoundOnAndDefaults()
	{
		var m = Open();
		Assert.True(m.switch1.value);
		Assert.True(m.Soun.isPlaying);
		// With no prefs, the quality list goes to 0 although the scene set 3, portal quality stays
		// at index 1, and sensitivity starts at 1.5.
		Assert.Equal(1, m.dropDownList2.selectedIndex);
		Assert.Equal(0, m.dropDownList1.selectedIndex);
		Assert.Equal(1.5f, m.floatHorizontalSlider1.value);
		Assert.Equal("Play", m.button1.label.text);
	}

	[Theory]
	[InlineData(800, 0.59f, -0.25f, 0.045f, 0.1f)]
	[InlineData(854, 0.59f, -0.25f, 0.045f, 0.1f)]
	[InlineData(480, 0.65f, -0.53f, 0.2f, 0.12f)]
	[InlineData(1024, 0.57f, -0.165f, 0.05f, 0.06f)]
	[InlineData(1280, 0.57f, -0.145f, 0.05f, 0.06f)]
	[InlineData(640, 0f, 0f, 0f, 0f)]
	public void StarsMoveForTheKnownScreenWidths(int width, float x, float y, float w, float h)
	{
		// Each listed width gets its own star1 rectangle; 640 is not listed and yields a zero
		// rectangle.
		Screen.width = width;
		Assert.Equal(new Rect(x, y, w, h), Open().star1.positionAndSize);
	}

	[Fact]
	public void MenuSavesAndQuits()
	{
		var m = Open();
		m.dropDownList1.selectedIndex = 5;
		m.floatHorizontalSlider1.value = 0.8f;
		m.dropDownList2.selectedIndex = 0;
		// button2 saves without quitting and writes list index 0 as "Fast". button4 saves the new
		// values and then sets Engine.Quitted.
		m.button2_Click(m.button2);
		Engine.Frames(1);
		Assert.False(Engine.Quitted);
		Assert.Equal(5, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("MouseSensitivity"));
		Assert.Equal("Fast", PlayerPrefs.GetString("PortalQualitySettings"));
		m.dropDownList1.selectedIndex = 1;
		m.floatHorizontalSlider1.value = 2f;
		m.button4_Click(m.button4);
		Assert.True(Engine.Quitted);
		Assert.Equal(1, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(2f, PlayerPrefs.GetFloat("MouseSensitivity"));
	}

	[Theory]
	[InlineData(0, "Fast")]
	[InlineData(1, "Normal")]
	[InlineData(2, "High")]
	[InlineData(3, "No")]
	public void PortalQualityIsSavedUnderTheNameItIsReadBy(int index, string name)
	{
		PlayerPrefs.SetString("PortalQualitySettings", name);
		var m = Open();
		Assert.Equal(index, m.dropDownList2.selectedIndex);
		// Each of the three buttons rewrites the deleted key from the selected index, so each
		// index round-trips to the name it was read from.
		foreach (Action click in new Action[] { () => m.button2_Click(m.button2), () => m.button1_Click(m.button1), () => m.button4_Click(m.button4) })
		{
			PlayerPrefs.DeleteKey("PortalQualitySettings");
			click();
			Assert.Equal(name, PlayerPrefs.GetString("PortalQualitySettings"));
		}
	}

	[Theory]
	[InlineData(0, "01_Escape")]
	[InlineData(5, "05_Boring__Not_Really")]
	public void PlaySavesThenStartsOrContinues(int savedLevel, string scene)
	{
		// Saved 0 starts at 01_Escape and saved 5 continues at 05_Boring__Not_Really. Either way,
		// quality and sensitivity are written.
		PlayerPrefs.SetInt("CurrentLevel", savedLevel);
		var m = Open();
		m.dropDownList1.selectedIndex = 2;
		m.floatHorizontalSlider1.value = 0.9f;
		m.button1_Click(m.button1);
		Engine.Frames(1);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("MouseSensitivity"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void LevelSelectGreysAndLoadsByTheStars(int parity)
	{
		// Level k is opened only when k % 2 equals parity. Page p shows star p + 1 and loads
		// Levels[p].
		for (int k = 2; k <= 13; k++) if (k % 2 == parity) PlayerPrefs.SetInt("Level" + k + "_Opened", 1);
		for (int page = 0; page < 13; page++)
		{
			var m = Open();
			// Page 0 is always open. With parity 0, page 1 maps to star 2 and is open, while page
			// 2 maps to star 3 and is not.
			bool open = page == 0 || (page + 1) % 2 == parity;
			Assert.Equal(open, Star(m, page + 1).enabled);
			m.slidePanel1.activePanel = page;
			// passive is first set opposite to the expected value, so the panel change must be
			// what resets it.
			m.buttonlevel1.passive = open;
			m.slidePanel1_PanelChange(m.slidePanel1);
			Assert.Equal(!open, m.buttonlevel1.passive);
			m.buttonlevel1_Click(m.buttonlevel1);
			Engine.Frames(1);
			Assert.Equal(open ? Levels[page] : "Menu", Application.loadedLevelName);
		}
	}

	[Theory]
	[InlineData(true, 0)]
	[InlineData(false, 1)]
	public void SoundSwitchIsSavedInvertedAndReadBack(bool on, int saved)
	{
		// Sound is saved inverted, with on stored as 0 and off as 1, and each case starts from the
		// opposite state.
		PlayerPrefs.SetInt("Sound", 1 - saved);
		var m = Open();
		Assert.Equal(!on, m.Soun.isPlaying);
		m.switch1.value = on;
		m.switch1_ValueChange(m.switch1);
		Assert.Equal(saved, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(on, m.Soun.isPlaying);
		m = Open();
		Assert.Equal(on, m.switch1.value);
		Assert.Equal(on, m.Soun.isPlaying);
	}
}
