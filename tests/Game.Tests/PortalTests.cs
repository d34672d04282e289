/*
 * Builds the player room, places portals by tapping mouse buttons after turning the player, then
 * checks what the portal controller does with the shots: placement and refusal, the matrices that
 * map one portal's space onto the other, and what passes through the pair (the player, thrown
 * cubes, laser, light-bridge and anti-gravity beams, and clones of objects in a portal). Level
 * fills the pc, walls and w fields inside the build, so every test calls it before reading them.
 * Turn and Shoot advance the engine themselves, so their effects are settled when they return.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

public class PortalTests : Chamber
{
	PortalColisionController pc;
	/// <summary>
	/// walls[5] is the +z wall, the one the player faces, as the portals placed on it at z = 5
	/// show.
	/// </summary>
	GameObject[] walls;
	FpsWalker w;

	// The room of PlayerTests with the player at its middle facing +z, the gun open.
	void Level(Action more = null)
	{
		Engine.Build(() =>
		{
			pc = Scenes.Controller().GetComponent<PortalColisionController>();
			walls = Scenes.Room(10, 10, 4);
			w = Scenes.Player(Vector3.zero).GetComponent<FpsWalker>();
			more?.Invoke();
		});
		// Two seconds lets the gun finish opening, which PlayerTests shows takes under two
		// seconds.
		Engine.Run(2);
	}
	// Mouse X turns the player 2.625 degrees a physics step per unit.
	static void Turn(float degrees)
	{
		// The turn is spread over 40 frames: 180 degrees gives 180 / 2.625 / 40 ≈ 1.71 per frame,
		// and 40 × 1.71 × 2.625 = 180.
		Input.SetAxis("Mouse X", degrees / 2.625f / 40);
		Engine.Frames(40);
		Input.SetAxis("Mouse X", 0);
	}
	/// <summary>
	/// 0.6 seconds covers the shot's hit wave, which is gone by then.
	/// </summary>
	static void Shoot(KeyCode button) { Scenes.Tap(button); Engine.Run(0.6f); }
	static void Near(Vector3 expected, Vector3 actual, float d = 0.01f) { Assert.True(Vector3.Distance(expected, actual) < d, expected + " != " + actual); }

	[Fact]
	public void MouseButtonsPlaceAndMovePortalsAndABadSurfaceFizzles()
	{
		// The extra pane at x = 3 is 1 by 1, narrower than a portal, so the later shot along +x
		// must fizzle.
		Level(() => Scenes.Wall(new Vector3(3, 1.5f, 0), new Vector3(0.2f, 1, 1)));
		Scenes.Tap(KeyCode.Mouse1);
		Engine.Frames(1);
		Transform p1 = pc.portal1.transform;
		// Mouse1 places portal 1 on the +z wall. Its up axis is the wall normal, pointing back at
		// the player, and its forward axis is world up.
		Near(new Vector3(0, 1.5f, 5), p1.position);
		Near(Vector3.back, p1.up);
		Near(Vector3.up, p1.forward);
		Assert.Same(pc.portal1Shadow, p1.Find("Portal_Shadow_Main").gameObject);
		Assert.True(pc.portal1isON && !pc.portal2isON && Object.FindObjectOfType(typeof(HitWave)));
		Near(new Vector3(1, 30.73787f, 0.5f), p1.Find("Frame").localScale);
		Engine.Run(0.6f);
		Near(new Vector3(515.3145f, 30.73787f, 298.2676f), p1.Find("Frame").localScale);
		Assert.False(Object.FindObjectOfType(typeof(HitWave)));
		Turn(180);
		Shoot(KeyCode.Mouse0);
		Near(new Vector3(0, 1.5f, -5), pc.portal2.transform.position);
		Near(Vector3.forward, pc.portal2.transform.up);
		// After 180 + 200 = 380 degrees of turning, the aim is 20 degrees right of +z, and 5 × tan
		// 20° ≈ 1.82. Moving a portal destroys the old object.
		Turn(200);
		Shoot(KeyCode.Mouse1);
		Assert.False(p1);
		Near(new Vector3(1.82f, 1.5f, 5), pc.portal1.transform.position);
		Near(new Vector3(0, 1.5f, -5), pc.portal2.transform.position);
		Assert.True(pc.portal1isON && pc.portal2isON);
		p1 = pc.portal1.transform;
		Turn(70);
		// The total turn is now 90 degrees, so the shot hits the small pane. Portal 1 keeps its
		// object and position, and the invalid-surface clip is the only sound recorded.
		Shoot(KeyCode.Mouse1);
		Assert.Same(p1, pc.portal1.transform);
		Near(new Vector3(1.82f, 1.5f, 5), p1.position);
		var sound = (PortalShootSound)Object.FindObjectOfType(typeof(PortalShootSound));
		Assert.Equal(new[] { Scenes.InvalidSurface }, sound.audio.played);
	}

	[Fact]
	public void PlayerAndThrownCubeComeOutOfTheOtherPortalTurnedWithIt()
	{
		Level();
		Shoot(KeyCode.Mouse1);
		Turn(-90);
		Shoot(KeyCode.Mouse0);
		Turn(90);
		Transform t = w.transform, p2 = pc.portal2.transform;
		// Portal 1 is on the +z wall and portal 2 on the -x wall. The walk loop stops once the
		// player comes out near portal 2.
		Near(new Vector3(-5, 1.5f, 0), p2.position);
		Input.Press(KeyCode.W);
		for (int i = 0; i < 150 && t.position.x > -4; i++) Engine.Step(0.02f);
		Assert.True(w.Velocity.x > 80 && Mathf.Abs(w.Velocity.z) < 1);
		Engine.Run(0.3f);
		Input.Release(KeyCode.W);
		Engine.Run(0.5f);
		// After coming through, the player faces portal 2's normal and stays at z = 0.
		Assert.InRange(p2.InverseTransformPoint(t.position).y, 0.5f, 2.5f);
		Assert.Equal(0, t.position.z, 2);
		Near(p2.up, t.forward);
		GameObject cube = null;
		// The cube enters portal 1 at x = 0.5 and leaves portal 2 at z = -0.5, moving along +x.
		Engine.Build(() => cube = Scenes.Cube(new Vector3(0.5f, 0.3f, 2)));
		cube.rigidbody.velocity = new Vector3(0, 2, 6);
		Engine.Run(0.6f);
		Assert.InRange(cube.transform.position.x, -5, -4);
		Assert.Equal(-0.5f, cube.transform.position.z, 2);
		Assert.True(cube.rigidbody.velocity.x > 3 && Mathf.Abs(cube.rigidbody.velocity.z) < 0.01f);
	}

	// Portal 1 on the +z wall, portal 2 on the -x wall, the player facing -x; a device at (0.5, 1.5, 3) aimed at portal 1.
	GameObject AimedAtPortal1(Func<Vector3, GameObject[], GameObject> device)
	{
		Level();
		Shoot(KeyCode.Mouse1);
		Turn(-90);
		Shoot(KeyCode.Mouse0);
		GameObject d = null;
		// Euler(90, 0, 0) turns the device's local up from +y to +z, so it points at the +z wall,
		// 2 units away.
		Engine.Build(() => { d = device(new Vector3(0.5f, 1.5f, 3), new GameObject[0]); d.transform.rotation = Quaternion.Euler(90, 0, 0); });
		return d;
	}

	[Fact]
	public void LaserThroughPortalsLightsAcceptorInFrontOfTheOther()
	{
		GameObject acceptor = null;
		AimedAtPortal1(Laser);
		// At x = -3 the acceptor stands in front of portal 2, at z = -0.5, the point where portal
		// 1's x = 0.5 comes out.
		Engine.Build(() => acceptor = Box(Device("TLaserAcceptor", new Vector3(-3, 1.5f, -0.5f), true), Vector3.one * 0.5f));
		Engine.Run(1);
		Assert.True(acceptor.GetComponent<TObject>().Active);
		TLaserBeam[] beams = Object.FindObjectsOfType(typeof(TLaserBeam)).Cast<TLaserBeam>().ToArray();
		Assert.Equal(2, beams.Length);
		// The second beam starts at portal 2 and ends at x = -3.25, the near face of the acceptor,
		// whose half-size is 0.25.
		Near(new Vector3(-3.25f, 1.5f, -0.5f), beams[1].pointer.transform.position);
		Assert.True(((ModifiedSystemScript)Object.FindObjectOfType(typeof(ModifiedSystemScript))).Inited);
	}

	[Fact]
	public void LightBridgeGoesOnFromTheOtherPortal()
	{
		AimedAtPortal1(HardLight);
		Engine.Run(1);
		Transform platform = Object.FindObjectsOfType(typeof(THardLightBeam)).Cast<THardLightBeam>().Last().transform.Find("Platform");
		// The bridge leaving portal 2 spans the whole 10-wide room, so its centre lies at x = 0.
		Assert.Equal(10, platform.localScale.y, 1);
		Near(new Vector3(0, 1.5f, -0.5f), platform.position, 0.05f);
	}

	[Fact]
	public void AntiGravityBeamFromTheOtherPortalFloatsACube()
	{
		GameObject cube = null;
		AimedAtPortal1(AntiGravity);
		Engine.Build(() => cube = Cube(new Vector3(-4, 1.5f, -0.5f)));
		Engine.Run(2);
		// The cube sits in the beam leaving portal 2, so it loses gravity and is carried toward +x
		// while staying above the floor.
		Assert.False(cube.rigidbody.useGravity);
		Assert.True(cube.transform.position.x > -2.5f && cube.transform.position.y > 1);
	}

	[Fact]
	public void AntiGravityInitializationSizesItsBeamAndClonesItAtTheOtherPortal()
	{
		Transform ray = AimedAtPortal1((at, p) => AntiGravity(at, true, p)).transform.Find("Ray");
		Engine.Run(1);
		Transform tube = ray.Find("PartOriginal/Tube"), cloned = ray.Find("PartCloned");
		Near(Vector3.one * 0.995f, new Vector3(tube.localScale.y, ray.Find("PartOriginal/Zone").localScale.y, tube.renderer.sharedMaterial.mainTextureScale.y));
		var box = (ModifiedSystemScript)Object.FindObjectOfType(typeof(ModifiedSystemScript));
		// Layer 2 is Unity's built-in Ignore Raycast layer, and the box is kinematic.
		Assert.True(box.Inited && box.Device == ray.gameObject && box.gameObject.layer == 2 && box.rigidbody.isKinematic);
		// The cloned part sits just in front of portal 2 and points along its normal, +x. The
		// device component keeps the cloned tube as TelepotedTube.
		Near(new Vector3(-4.96f, 1.5f, -0.5f), cloned.position);
		Near(Vector3.right, cloned.up);
		Assert.Equal(4.98f, cloned.Find("Tube(Clone)").localScale.y, 3);
		Assert.Same(cloned.Find("Tube(Clone)").gameObject, ray.parent.GetComponent<TAntiGravity>().TelepotedTube);
	}

	[Fact]
	public void CloneAtTheOtherPortalIsPushedAndSeenForItsOriginal()
	{
		GameObject crate = null;
		Level();
		Shoot(KeyCode.Mouse1);
		Turn(-90);
		Shoot(KeyCode.Mouse0);
		// The 1.6-unit crate centred at z = 4.5 reaches past the wall plane at z = 5, so it sits
		// in portal 1 and a layer-9 clone appears at portal 2.
		Engine.Build(() => crate = Scenes.Cube(new Vector3(0, 0.8f, 4.5f), 1.6f));
		Engine.Run(0.1f);
		var clone = (ModifiedObjectScript)Object.FindObjectOfType(typeof(ModifiedObjectScript));
		Assert.True(clone.Clone && clone.ClonedObject == crate.transform && clone.Portal == pc.portal2 && clone.gameObject.layer == 9);
		Near(pc.Reflection1To2.MultiplyPoint3x4(crate.transform.position), clone.transform.position);
		// The player faces -x and walks into the clone, which pushes the original crate back out
		// of portal 1. Once the crate is out, the clone is destroyed.
		Walk(KeyCode.W, () => crate.transform.position.z < 4.3f);
		Assert.InRange(crate.transform.position.z, 3, 4.3f);
		Assert.InRange(w.transform.position.x, -4.9f, -4);
		Assert.False(clone);
		Scenes.Tap(KeyCode.E);
		Engine.Frames(1);
		Assert.Same(crate, w.GetComponent<FPSDragObject>().HoldObject);
	}

	// A fail surface (layer 0) nearer than the placeable hit; a corner ray past a placeable pane's edge; a pane wide enough;
	// a pane narrower than the portal.
	[Theory]
	[InlineData(-3, 1.5f, 0, 8, false)]
	[InlineData(-3, 0.02f, 8, 0, false)]
	[InlineData(-3, 1.5f, 8, 0, true)]
	[InlineData(-0.95f, 0.95f, 8, 0, false)]
	public void ShotNeedsEveryRayOnAPlaceableSurfaceWithNothingNearer(float paneLeft, float paneRight, int paneLayer, int backLayer, bool placed)
	{
		Level(() =>
		{
			walls[5].layer = backLayer;
			// The pane spans paneLeft to paneRight in x, stands 3.5 high, and has its near face at
			// z = 2.9, where a placed portal ends up.
			Scenes.Wall(new Vector3((paneLeft + paneRight) / 2, 1.75f, 3), new Vector3(paneRight - paneLeft, 3.5f, 0.2f), paneLayer);
		});
		Shoot(KeyCode.Mouse1);
		Assert.Equal(placed, (bool)pc.portal1);
		if (placed) Near(new Vector3(0, 1.5f, 2.9f), pc.portal1.transform.position);
	}

	[Fact]
	public void PortalOnSideCentresThePortalWhereItsHandlerPoints()
	{
		PortalOnSide side = null;
		Level(() =>
		{
			var handler = new GameObject("Handler");
			handler.transform.position = new Vector3(2, 2, 4);
			handler.transform.rotation = Quaternion.Euler(90, 0, 0);
			side = walls[5].AddComponent<PortalOnSide>();
			side.Handler = handler.transform;
			side.isCentered = true;
		});
		Shoot(KeyCode.Mouse1);
		Near(new Vector3(2, 2, 5), pc.portal1.transform.position);
		// Switched off, moved, then on again: it centres at the new spot.
		side.isCentered = false;
		side.Handler.position = new Vector3(-2, 2, 4);
		Engine.Frames(1);
		side.isCentered = true;
		Engine.Frames(1);
		Shoot(KeyCode.Mouse1);
		Near(new Vector3(-2, 2, 5), pc.portal1.transform.position);
	}

	[Fact]
	public void PortalAloneIsAWallAndAPairMapsIntoOneOutOfTheOther()
	{
		Level();
		Shoot(KeyCode.Mouse1);
		Input.Press(KeyCode.W);
		Engine.Run(2.5f);
		Input.Release(KeyCode.W);
		// A single portal blocks like a wall, so the player stops about half a unit short of z =
		// 5.
		Assert.InRange(w.transform.position.z, 4.4f, 4.51f);
		Turn(-90);
		Shoot(KeyCode.Mouse0);
		Transform a = pc.portal1.transform, b = pc.portal2.transform;
		Vector3 inside1 = a.TransformPoint(0.3f, -0.4f, 0.7f);
		// A point 0.4 behind portal 1 (local y = -0.4) maps to 0.4 in front of portal 2, with
		// local x negated and z kept. A direction going into portal 1 comes out along portal 2's
		// normal, and Reflection2To1 undoes Reflection1To2.
		Near(b.TransformPoint(-0.3f, 0.4f, 0.7f), pc.Reflection1To2.MultiplyPoint3x4(inside1));
		Near(b.up, pc.Reflection1To2.MultiplyVector(-a.up));
		Near(inside1, pc.Reflection2To1.MultiplyPoint3x4(pc.Reflection1To2.MultiplyPoint3x4(inside1)));
	}
}
