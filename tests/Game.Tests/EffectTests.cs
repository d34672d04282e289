/*
 * Checks input-driven and cosmetic scripts: touch pads reaching the player's walker and view,
 * speed limiting, random cube sounds, music, flare fading, scrolling noise, water switching, the
 * camera under a paused time scale, and the Sound pref that mutes every source. Each test builds
 * with Engine.Build, drives touches or keys through the test Input, and reads results after
 * Engine.Run, Step or Frames. Pads are GUITextures placed by pixel inset, and every touch sits at
 * y 50, so x alone picks the pad.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class EffectTests : Chamber
{
	/// <summary>
	/// Makes a 100 by 100 pad whose left edge is x. Jump at 700 covers x 700 to 800, Use at 500
	/// covers 500 to 600, and Stick at 0 covers 0 to 100.
	/// </summary>
	static GUITexture Pad(string name, float x)
	{
		GUITexture t = new GameObject(name, typeof(GUITexture)).guiTexture;
		t.pixelInset = new Rect(x, 0, 100, 100);
		return t;
	}
	/// <summary>
	/// Replaces all touches with one at height 50, finger 0 unless set, with an optional horizontal
	/// drag dx.
	/// </summary>
	static void Touch(TouchPhase phase, float x, float dx = 0) { Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, 50), deltaPosition = new Vector2(dx, 0) }); }

	[Fact]
	public void TouchButtonsAndDragsReachThePlayer()
	{
		GameObject player = null, viewer = null;
		GUITexture jump = null;
		Engine.Build(() =>
		{
			// The platform is set to Android before the scene's scripts run.
			Application.platform = RuntimePlatform.Android;
			Scenes.Room(6, 6, 6); Scenes.Controller();
			player = Scenes.Player(Vector3.zero);
			FpsWalker walker = player.GetComponent<FpsWalker>();
			walker.Move = player.AddComponent<Joystick>();
			jump = Pad("Jump", 700);
			jump.gameObject.AddComponent<TouchBool>().valuetouch = TouchTex.btnJump;
			Pad("Use", 500).gameObject.AddComponent<TouchBool>().valuetouch = TouchTex.btnUse;
			viewer = new GameObject("Viewer");
			TouchLook look = Node("Eyes", viewer, Vector3.zero, typeof(TouchLook)).GetComponent<TouchLook>();
			look.player = viewer; look.jumpTouchPad = jump; look.moveJoystick = walker.moveJoystick = Pad("Stick", 0);
		});
		Engine.Run(2);
		float top = 0;
		// A touch at x 750 lands on Jump. Within 25 steps of 0.02 s the player rises above y 1.3
		// and the pad's alpha drops to 0.1.
		Touch(TouchPhase.Began, 750);
		for (int i = 0; i < 25; i++) { Engine.Step(0.02f); top = Mathf.Max(top, player.transform.position.y); }
		Assert.True(FpsWalker.btnJump && top > 1.3f);
		Assert.Equal(0.1f, jump.color.a, 3);
		// Ending the touch at x 300, on no pad, still releases jump and restores alpha 0.5.
		Touch(TouchPhase.Ended, 300);
		Engine.Frames(1);
		Assert.False(FpsWalker.btnJump);
		Assert.Equal(0.5f, jump.color.a, 3);
		// Two fingers press in a frame with no physics step; lifting one leaves the other held.
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(750, 50) }, new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(550, 50) });
		Engine.Step(0.005f);
		Assert.True(FpsWalker.btnJump && FpsWalker.btnUse);
		Input.SetTouches(new Touch { phase = TouchPhase.Stationary, position = new Vector2(750, 50) }, new Touch { fingerId = 1, phase = TouchPhase.Ended, position = new Vector2(550, 50) });
		Engine.Step(0.005f);
		Assert.True(FpsWalker.btnJump && !FpsWalker.btnUse);
		Touch(TouchPhase.Ended, 750);
		Engine.Frames(1);
		// A drag of 10 at x 400, off every pad, turns the viewer's yaw to 350, that is -10.
		Touch(TouchPhase.Moved, 400, 10);
		Engine.Frames(5);
		Assert.Equal(350f, viewer.transform.eulerAngles.y, 1);
		// The same drag at x 50 falls on the Stick pad and leaves the yaw unchanged.
		Touch(TouchPhase.Moved, 50, 10);
		Engine.Frames(5);
		Assert.Equal(350f, viewer.transform.eulerAngles.y, 1);
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	[Fact]
	public void SmallEffectsDoWhatTheirCommentsSay()
	{
		GameObject fast = null, dropped = null, song = null, lamp = null, noise = null, cam = null;
		GameObject[] waters = null;
		Engine.Build(() =>
		{
			Scenes.Room(20, 20, 6);
			fast = Cube(new Vector3(-5, 0.3f, 0));
			fast.AddComponent<SpeedLimiter>();
			// The cube is launched at 40 units per second; two frames later the limiter has
			// brought its speed to 25.
			fast.rigidbody.velocity = new Vector3(40, 0, 0);
			dropped = Cube(new Vector3(5, 1, 5));
			CubeRandomSound r = dropped.AddComponent<CubeRandomSound>();
			r.sounds = new[] { Clip("knock1"), Clip("knock2") };
			r.explosionPrefab = Engine.Prefab(() => new GameObject("Knock", typeof(AudioSource), typeof(DestroySound)));
			song = new GameObject("Song", typeof(AudioSource), typeof(Sound));
			song.audio.clip = Clip("song");
			cam = new GameObject("Camera", typeof(Camera), typeof(Camerasle));
			cam.tag = "MainCamera";
			// At 10.5 units from the camera the flare sits midway between the 6 units where it is
			// full and the 15 where it is gone, and its asserted brightness there is 0.5.
			lamp = Node("Flash", null, new Vector3(0, 0, 10.5f), typeof(Light), typeof(LensFlare), typeof(LightController));
			noise = Lamp(Node("Noise", null, Vector3.zero, typeof(MovingNoiseTexture)), "noise");
			waters = new[] { new GameObject("Water0"), new GameObject("Water1"), new GameObject("Water2") };
			new GameObject("Waters", typeof(ChangeWater)).GetComponent<ChangeWater>().waters = waters;
		});
		Engine.Frames(2);
		Assert.Equal(25f, fast.rigidbody.velocity.magnitude, 2);
		Assert.Equal("song", Assert.Single(song.audio.played).name);
		Assert.Equal(0.5f, lamp.GetComponent<LensFlare>().brightness, 2);
		Engine.Run(0.5f);
		GameObject knock = Engine.Objects.Single(o => o.name == "Knock(Clone)");
		Assert.True(knock.audio.isPlaying);
		Assert.Contains(knock.audio.clip, dropped.GetComponent<CubeRandomSound>().sounds);
		Engine.Run(0.7f);
		// Expected intensity falls by 2 per second after time 1. At Time.time 1.2 it is 1 - 0.2 *
		// 2 = 0.6, and the flare brightness is half that.
		float fade = 1 - (Time.time - 1) * 2;
		Assert.Equal(fade, lamp.light.intensity, 2);
		Assert.Equal(fade * 0.5f, lamp.GetComponent<LensFlare>().brightness, 2);
		Engine.Run(0.3f);
		Assert.False(knock);
		// The noise material's _NoiseTex offset and main texture offset both have x equal to the
		// elapsed time.
		Assert.Equal(Time.time, noise.renderer.material.GetTextureOffset("_NoiseTex").x, 2);
		Assert.Equal(Time.time, noise.renderer.material.mainTextureOffset.x, 2);
		// Each Space press shows the next water in turn, 1, 2, then back to 0, with only that one
		// active.
		foreach (int shown in new[] { 1, 2, 0 })
		{
			Input.Press(KeyCode.Space); Engine.Frames(1); Input.Release(KeyCode.Space);
			Assert.Equal(new[] { shown }, Enumerable.Range(0, 3).Where(i => waters[i].activeSelf));
		}
		// With time scale 0 the camera sits at x 1; back at scale 1 it returns to x 0.
		Time.timeScale = 0;
		Engine.Frames(1);
		Assert.Equal(1f, cam.transform.position.x);
		Time.timeScale = 1;
		Engine.Frames(1);
		Assert.Equal(0f, cam.transform.position.x);
	}

	// Sound pref 0 means sound on; any other value keeps every source quiet.
	[Theory]
	[InlineData("Sound", 0, true)]
	[InlineData("Sound", 1, false)]
	[InlineData("CubeRandomSound", 1, false)]
	[InlineData("PortalShootSound", 0, true)]
	[InlineData("PortalShootSound", 1, false)]
	[InlineData("THardLight", 0, true)]
	[InlineData("THardLight", 1, false)]
	public void SoundPrefSilencesSources(string kind, int pref, bool heard)
	{
		// The pref is written before the build so each source reads it from the start.
		PlayerPrefs.SetInt("Sound", pref);
		Engine.Build(() =>
		{
			Scenes.Room(4, 4, 4);
			if (kind == "Sound") new GameObject("Song", typeof(AudioSource), typeof(Sound)).audio.clip = Clip("song");
			if (kind == "THardLight") HardLight(Vector3.up);
			if (kind == "CubeRandomSound")
			{
				CubeRandomSound r = Cube(Vector3.up).AddComponent<CubeRandomSound>();
				r.sounds = new[] { Clip("knock") };
				r.explosionPrefab = Engine.Prefab(() => new GameObject("Knock", typeof(AudioSource)));
			}
		});
		Engine.Run(1);
		if (kind == "PortalShootSound")
		{
			// PortalShootSound comes from an instantiated prefab and is started with Init using
			// its invalid-surface clip.
			PortalShootSound snd = ((GameObject)Object.Instantiate(Scenes.SoundPrefab())).GetComponent<PortalShootSound>();
			snd.Init(snd.Portal_InvalidSurface);
		}
		// Heard means any AudioSource in the scene recorded a play. CubeRandomSound is tested only
		// in the muted case.
		Assert.Equal(heard, Engine.Objects.SelectMany(o => o.GetComponents<AudioSource>()).Any(a => a.played.Count > 0));
	}

	// The flare is full up to 6 units from the camera and gone from 15.
	[Theory]
	[InlineData(3f, 1f)]
	[InlineData(20f, 0f)]
	public void FlareFollowsCameraDistance(float distance, float brightness)
	{
		GameObject lamp = null;
		Engine.Build(() =>
		{
			new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
			lamp = Node("Flash", null, new Vector3(0, 0, distance), typeof(Light), typeof(LensFlare), typeof(LightController));
		});
		Engine.Frames(2);
		// Compared exactly, so the ends of the range must give exactly 1 and 0.
		Assert.Equal(brightness, lamp.GetComponent<LensFlare>().brightness);
	}
}
