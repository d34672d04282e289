/*
 * Builds a room with the player at its centre, then presses keys and sets mouse axes, runs the
 * engine for set times and checks the player's position and rotation, the camera, the gun hands,
 * and the global time and quality settings. Level builds that scene and returns the player's
 * FpsWalker.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : World
{
	static FpsWalker Level()
	{
		GameObject p = null;
		// Build takes an action, so the player object is captured from inside it.
		Engine.Build(() => { Scenes.Controller(); Scenes.Room(10, 10, 4); p = Scenes.Player(Vector3.zero); });
		return p.GetComponent<FpsWalker>();
	}

	[Fact]
	public void WalksLooksAndJumps()
	{
		// Quality pref 0 must select the Fast level, and AntiAliasing pref 2 must become an
		// antiAliasing of 4.
		PlayerPrefs.SetInt("Quality", 0);
		PlayerPrefs.SetInt("AntiAliasing", 2);
		FpsWalker w = Level();
		Transform t = w.transform;
		Engine.Run(0.5f);
		Assert.Equal(QualityLevel.Fast, QualitySettings.currentLevel);
		Assert.Equal(4, QualitySettings.antiAliasing);
		Input.Press(KeyCode.W);
		Engine.Run(1);
		Input.Release(KeyCode.W);
		Assert.InRange(t.position.z, 2.5f, 3.5f);
		// Only the last move's contacts are kept for the jump.
		Assert.InRange(w.xWalls.length, 1, 2);
		// The 0.3 seconds let the player come to rest, so the next 0.5 seconds must leave its
		// position exactly unchanged.
		Engine.Run(0.3f);
		Vector3 stopped = t.position;
		Engine.Run(0.5f);
		Assert.Equal(stopped, t.position);
		Input.Press(KeyCode.LeftArrow);
		Engine.Run(0.5f);
		Input.Release(KeyCode.LeftArrow);
		Assert.True(t.position.x < -1);
		Input.Press(KeyCode.Space);
		Engine.Run(0.3f);
		Assert.True(t.position.y > 1.6f);
		// Space is still held here, yet the player must be back on the floor at height 1.
		Engine.Run(1);
		Input.Release(KeyCode.Space);
		Assert.Equal(1, t.position.y, 2);
		Input.SetAxis("Mouse X", 1);
		Input.SetAxis("Mouse Y", 1);
		// At 2.625 degrees per step per axis unit, 0.4 seconds is 20 steps of 0.02 seconds, and 20
		// × 2.625 = 52.5 degrees of yaw.
		Engine.Run(0.4f);
		Assert.InRange(t.eulerAngles.y, 50, 55);
		Assert.True(Camera.main.transform.forward.y > 0.5f);
	}

	[Fact]
	public void ZoomsSlowsTimeRestartsAndShowsTheGun()
	{
		Engine.RegisterScene("Lab", () => { Scenes.Controller(); Scenes.Room(10, 10, 4); Scenes.Player(Vector3.zero); });
		Engine.LoadNow("Lab");
		var w = (FpsWalker)Object.FindObjectOfType(typeof(FpsWalker));
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(-0.25f, -0.06f, -0.4f), w.Hands.transform.localPosition);
		Assert.True(Quaternion.Angle(Quaternion.Euler(350, 300, 15), w.Hands.transform.localRotation) < 0.1f);
		Engine.Run(1.5f);
		Assert.Equal(Vector3.zero, w.Hands.transform.localPosition);
		Assert.True(w.GunModel.animation.IsPlaying("opening"));
		Scenes.Tap(KeyCode.R);
		Engine.Run(0.3f);
		Assert.Equal(15, w.Eyes.camera.fieldOfView, 3);
		Scenes.Tap(KeyCode.R);
		Engine.Run(0.3f);
		Assert.Equal(70, w.Eyes.camera.fieldOfView, 3);
		Input.SetAxis("Mouse ScrollWheel", 1);
		Engine.Run(0.3f);
		Assert.Equal(15, w.Eyes.camera.fieldOfView, 3);
		Input.SetAxis("Mouse ScrollWheel", -1);
		Engine.Run(0.3f);
		Assert.Equal(70, w.Eyes.camera.fieldOfView, 3);
		Scenes.Tap(KeyCode.Q);
		// fixedDeltaTime is scaled with timeScale: 0.02 × 0.1 = 0.002. The frame between taps
		// makes each tap a separate press.
		Assert.Equal((0.1f, 0.002f), (Time.timeScale, Time.fixedDeltaTime));
		Engine.Frames(1);
		Scenes.Tap(KeyCode.Q);
		Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
		Engine.Frames(1);
		Scenes.Tap(KeyCode.Q);
		Scenes.Tap(KeyCode.P);
		// P reloads the level while time is slowed. The old walker is destroyed and compares as
		// false, and the reload restores normal time.
		Assert.False(w);
		Assert.Equal("Lab", Application.loadedLevelName);
		Engine.Frames(1);
		Assert.True(Object.FindObjectOfType(typeof(FpsWalker)));
		Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
	}

	[Fact]
	public void JumpsOnlyFromTheGround()
	{
		Transform t = Level().transform;
		Engine.Run(0.5f);
		Scenes.Tap(KeyCode.Space);
		Engine.Run(0.2f);
		// This second Space comes mid-air, so the peak must stay within the range of one jump.
		Scenes.Tap(KeyCode.Space);
		float top = 0;
		for (int i = 0; i < 50; i++) { Engine.Step(0.02f); top = Mathf.Max(top, t.position.y); }
		Assert.InRange(top, 1.6f, 1.9f);
		Assert.Equal(1, t.position.y, 2);
	}
}
