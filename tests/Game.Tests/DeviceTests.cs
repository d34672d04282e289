/*
 * Drives the game's device scripts through the test engine. Chamber builds each device as a scene
 * object carrying its script, child parts and lamps. DeviceTests builds small rooms with
 * Engine.Build, advances time with Engine.Run, Step or Frames, and asserts on lamp colours, part
 * positions, played sounds, saved prefs and loaded levels. Devices are wired to the GameObjects
 * that power them, and tests flip those sources with the E key or a "Press" broadcast. Lamp
 * colours come from the second material of a renderer, and Walk simulates movement by holding a
 * key.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

// Test-chamber devices built as a level holds them: a device object with its TObject and script,
// parts and lamps named as the scripts look them up. Call inside Engine.Build.
public abstract class Chamber : World
{
	/// <summary>
	/// Expected lamp colours for the active and the disabled states; red is compared against
	/// Color.red in the asserts.
	/// </summary>
	protected static readonly Color Green = new Color(0f, 0.85f, 0f), Grey = new Color(0.15f, 0.15f, 0.15f);

	/// <summary>
	/// Vectors count as equal when they are less than 0.01 apart, and the failure message prints
	/// both.
	/// </summary>
	protected static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }
	/// <summary>
	/// Reads the second material (index 1) of the part's renderer, so the part must carry at least
	/// two materials.
	/// </summary>
	protected static Color LampColor(Component part) { return part.renderer.materials[1].color; }
	// Holds key down until the condition holds (at most 10 s), then lets go and lets the player stop.
	protected static void Walk(KeyCode key, Func<bool> until)
	{
		Input.Press(key);
		// The condition is checked before each 0.02 s step, so a condition that already holds
		// takes no steps.
		for (int i = 0; i < 500 && !until(); i++) Engine.Step(0.02f);
		Input.Release(key);
		Engine.Run(0.5f);
	}

	/// <summary>
	/// Builds a TSwitcher with a 0.2 by 0.4 by 0.2 Lever box at its origin. Tests flip it either
	/// with the E key near it or by broadcasting "Press".
	/// </summary>
	protected static GameObject Switch(Vector3 at)
	{
		GameObject s = Device("TSwitcher", at, true);
		GameObject lever = Box(Node("Lever", s, Vector3.zero), new Vector3(0.2f, 0.4f, 0.2f));
		lever.layer = 19; lever.tag = "Switcher";
		return s;
	}
	protected static GameObject Jumper(Vector3 at, params GameObject[] power)
	{
		GameObject j = Device("TJumper", at, false, power);
		TJumper s = j.GetComponent<TJumper>();
		// Cones is the lamp that Base points at. Mesh, which gets an Animation and a sound, is
		// later handed to the zone trigger.
		s.Base = Lamp(Node("Cones", j, Vector3.zero), "jumper-light").transform;
		s.UserParams = new Vector2(1, 400); s.ObjectParams = new Vector2(1, 12);
		GameObject mesh = Node("Mesh", j, Vector3.zero, typeof(Animation));
		Sounder(mesh);
		// The zone is a 1.5 by 1 by 1.5 box raised half a unit, holding a TJumperZoneTrigger whose
		// JumperMesh is the Mesh node.
		Box(Node("Zone", j, Vector3.up * 0.5f, typeof(TJumperZoneTrigger)), new Vector3(1.5f, 1, 1.5f), true).GetComponent<TJumperZoneTrigger>().JumperMesh = mesh.transform;
		return j;
	}
	protected static GameObject Generator(Vector3 at, params GameObject[] power)
	{
		// The dispenser keeps its lamp on a Base child and its Animation and sound on the device
		// itself, and it outputs TCube.
		GameObject g = Device("TCubeGenerator", at, false, power);
		g.AddComponent<Animation>();
		Sounder(g);
		g.GetComponent<TCubeGenerator>().Base = Lamp(Node("Base", g, Vector3.zero), "generator-light").transform;
		g.GetComponent<TCubeGenerator>().GenerateObjectKind = TObjectKind.TCube;
		// Each lambda keeps its own kind because a foreach variable is fresh per iteration, so the
		// two prefab paths build a CompanionCube and a LaserCube. Tests count clones by the prefix
		// "CompanionCube(Clone)". Every Generator call registers both paths again.
		foreach (string kind in new[] { "CompanionCube", "LaserCube" })
			Engine.RegisterPrefab("FirstOrderGenerated/pfb" + kind, Engine.Prefab(() => Cube(Vector3.zero, kind)));
		return g;
	}
	// A carriable cube as the dispenser's prefab holds it.
	protected static GameObject Cube(Vector3 at, string kind = "CompanionCube")
	{
		// A half-unit box with Rigidbody, DestroyObject, CShaker_UO and ObjectAntiGravity, tagged
		// "Cube" on layer 11. It is named by its kind, so the LaserCube prefab yields LaserCube
		// clones.
		GameObject c = Box(new GameObject(kind, typeof(Rigidbody), typeof(DestroyObject), typeof(CShaker_UO), typeof(ObjectAntiGravity)), Vector3.one * 0.5f);
		c.tag = "Cube"; c.layer = 11; c.transform.position = at;
		DestroyObject d = c.GetComponent<DestroyObject>();
		// Only the exact kind "LaserCube" maps to TLaserCube; any other name, the default
		// included, gives TCube.
		d.CubeType = kind == "LaserCube" ? TObjectKind.TLaserCube : TObjectKind.TCube;
		// All three effect fields share one prefab that makes an empty "Sparks" object.
		d.DestroyingSparks = d.DestroyingMinSparks = d.DestroyingLight = Engine.Prefab(() => new GameObject("Sparks"));
		return c;
	}
	// A beam leaves along its device's up: laid along +x.
	static GameObject Along(GameObject d) { d.transform.rotation = Quaternion.Euler(0, 0, -90); return d; }
	protected static GameObject Laser(Vector3 at, params GameObject[] power)
	{
		GameObject l = Device("TLaser", at, false, power);
		Lamp(Node("LazerGen", Node("Mesh", l, Vector3.zero), Vector3.zero), "Lightening-Material");
		// LensFlare carries the Light whose enabled flag LampShowsState checks for lasers.
		Node("LensFlare", l, Vector3.zero, typeof(Light));
		// The beam child needs a LineRenderer beside TLaserBeam. Its pointer and sparks children
		// are what the laser test reads to find where the beam ends.
		GameObject beam = Node("LaserBeam", l, Vector3.zero, typeof(LineRenderer), typeof(TLaserBeam));
		TLaserBeam b = beam.GetComponent<TLaserBeam>();
		b.pointer = Node("Pointer", beam, Vector3.zero, typeof(MeshRenderer));
		b.sparks = Node("Sparks", beam, Vector3.zero, typeof(ParticleEmitter));
		return Along(l);
	}
	protected static GameObject HardLight(Vector3 at, params GameObject[] power)
	{
		GameObject h = Device("THardLight", at, false, power);
		THardLight s = h.GetComponent<THardLight>();
		s.MeshBase = Lamp(Node("Mesh", h, Vector3.zero), "antigrav-light").transform;
		Sounder(s.MeshBase.gameObject);
		// Starts with no inverting objects; InvertStateFollowsInvertingObjects replaces this
		// array.
		s.InvertingObjects = new GameObject[0];
		GameObject ray = Node("Ray", h, Vector3.zero, typeof(THardLightBeam));
		// The raycast mask holds layers 8 and 4 only: 1 << 8 | 1 << 4 is 256 + 16 = 272.
		ray.GetComponent<IndustrialPerFrameRaycast>().Layers = 1 << 8 | 1 << 4;
		// Platform is a unit box whose local y scale the bridge test reads as the bridge length.
		Box(Node("Platform", ray, Vector3.zero), Vector3.one);
		Lamp(Node("Visible", ray, Vector3.zero), "bridge");
		return Along(h);
	}
	/// <summary>
	/// The usual emitter overload, which builds the ray with TAntiGravityBeam rather than
	/// AntiGravityInitialization.
	/// </summary>
	protected static GameObject AntiGravity(Vector3 at, params GameObject[] power) { return AntiGravity(at, false, power); }
	// init: the Ray holds AntiGravityInitialization, its Tube and Zone under PartOriginal, and PartCloned.
	protected static GameObject AntiGravity(Vector3 at, bool init, params GameObject[] power)
	{
		GameObject a = Device("TAntiGravity", at, false, power);
		TAntiGravity s = a.GetComponent<TAntiGravity>();
		s.MeshBase = Lamp(Node("Mesh", a, Vector3.zero), "antigrav-light").transform;
		Sounder(s.MeshBase.gameObject);
		s.Tube = Node("Tube", a, Vector3.zero); s.RotatePart = Node("Ring", a, Vector3.zero);
		s.InvertingObjects = new GameObject[0];
		// part starts as the ray itself and moves to PartOriginal when init is true, so Tube and
		// Zone end up either directly under Ray or under PartOriginal.
		GameObject ray = Node("Ray", a, Vector3.zero, init ? typeof(AntiGravityInitialization) : typeof(TAntiGravityBeam)), part = ray;
		ray.GetComponent<IndustrialPerFrameRaycast>().Layers = 1 << 8 | 1 << 4;
		if (init) { part = Node("PartOriginal", ray, Vector3.zero); Node("PartCloned", ray, Vector3.zero); }
		Lamp(Node("Tube", part, Vector3.zero), "tube");
		Box(Node("Zone", part, Vector3.zero, typeof(TAntiGravityBeamProperties)), new Vector3(1.6f, 2, 1.6f), true);
		return Along(a);
	}
}

public class DeviceTests : Chamber
{
	/// <summary>
	/// Walks the player from z -5 toward a button at the origin that powers a door at z 2, then
	/// walks back. Each walk stops once the player passes z -0.3 and then drops below z -4.
	/// </summary>
	[Fact]
	public void PlayerOnButtonOpensDoorHePowersAndWalksUpTo()
	{
		GameObject player = null, button = null, door = null;
		Engine.Build(() =>
		{
			Scenes.Room(6, 14, 4); Scenes.Controller();
			player = Scenes.Player(new Vector3(0, 0, -5));
			button = Button(Vector3.zero);
			door = Door(new Vector3(0, 0, 2), button);
		});
		Engine.Run(1);
		Transform left = door.GetComponent<TDoor>().LeftDoor, lamp = button.GetComponent<TButton>().Base;
		Assert.Equal(Color.red, LampColor(lamp));
		Walk(KeyCode.W, () => player.transform.position.z > -0.3f);
		Assert.Equal(Green, LampColor(lamp));
		// The button plays one sound on the press. The door, by the last assert, has played two:
		// one on opening and one on closing.
		Assert.Single(button.audio.played);
		// Open means the left half sits near y 1 and the right half near y -1; closed brings the
		// left half back near 0.
		Assert.InRange(left.localPosition.y, 0.9f, 1f);
		Assert.InRange(door.GetComponent<TDoor>().RightDoor.localPosition.y, -1f, -0.9f);
		Walk(KeyCode.S, () => player.transform.position.z < -4);
		Assert.Equal(Color.red, LampColor(lamp));
		Assert.InRange(left.localPosition.y, 0f, 0.1f);
		Assert.Equal(2, door.audio.played.Count);
	}

	/// <summary>
	/// Holds E for half a second, twice. The first use makes the switch Active and opens the door;
	/// the second turns it off and closes it. The left half is checked within 0.05 of 1, then of 0.
	/// </summary>
	[Fact]
	public void UseKeyOnSwitchFlipsTheDeviceItPowers()
	{
		GameObject sw = null, door = null;
		Engine.Build(() =>
		{
			Scenes.Room(6, 6, 4); Scenes.Controller(); Scenes.Player(Vector3.zero);
			sw = Switch(new Vector3(0, 1.5f, 0.75f));
			door = Door(new Vector3(2, 0, 2), sw);
			door.GetComponent<TObject>().UseMechanicActivation = false;
		});
		Engine.Run(1);
		Transform left = door.GetComponent<TDoor>().LeftDoor;
		foreach (float open in new[] { 1f, 0f })
		{
			Input.Press(KeyCode.E); Engine.Run(0.5f); Input.Release(KeyCode.E); Engine.Run(0.5f);
			Assert.Equal(open == 1, sw.GetComponent<TObject>().Active);
			Assert.InRange(left.localPosition.y, open - 0.05f, open + 0.05f);
		}
	}

	/// <summary>
	/// The dispenser at height 2 makes one cube on start. Pressing its switch tags that cube
	/// "Deleted", shrinks it below full scale and turns off its gravity. A second later it is gone,
	/// leaving a single cube tagged "Cube".
	/// </summary>
	[Fact]
	public void PoweredDispenserReplacesItsCubeWhichDissolves()
	{
		GameObject sw = null;
		Engine.Build(() =>
		{
			Scenes.Room(6, 6, 4);
			sw = Switch(Vector3.right * 2);
			TCubeGenerator g = Generator(new Vector3(0, 2, 0), sw).GetComponent<TCubeGenerator>();
			g.GenerateAutomaticallyOnStart = g.DestroyOnGenerateNew = true;
		});
		Func<GameObject[]> cubes = () => Engine.Objects.Where(o => o.name.StartsWith("CompanionCube(Clone)")).ToArray();
		Engine.Run(3);
		GameObject first = Assert.Single(cubes());
		sw.BroadcastMessage("Press");
		Engine.Run(0.5f);
		Assert.Equal("Deleted", first.tag);
		Assert.InRange(first.transform.localScale.x, 0.1f, 0.9f);
		Assert.False(first.rigidbody.useGravity);
		Engine.Run(1);
		// A destroyed Unity object converts to false, so this asserts the first cube has been
		// destroyed.
		Assert.False(first);
		Assert.Equal("Cube", Assert.Single(cubes()).tag);
	}

	/// <summary>
	/// Holds W for 150 steps of 0.02 s (3 s) while tracking the highest y of the player and of a
	/// cube resting on the pad. Both pass y 3, and the pad's Mesh sound plays more than once, only
	/// when the pad is enabled.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ActiveJumpPadLaunchesPlayerAndCube(bool enabled)
	{
		GameObject player = null, cube = null, pad = null;
		Engine.Build(() =>
		{
			Scenes.Room(6, 10, 30); Scenes.Controller();
			player = Scenes.Player(new Vector3(0, 0, -3));
			pad = Jumper(Vector3.zero);
			pad.GetComponent<TObject>().Enable = enabled;
			cube = Cube(new Vector3(0, 0.3f, 0));
		});
		float top = 0, cubeTop = 0;
		Input.Press(KeyCode.W);
		for (int i = 0; i < 150; i++)
		{
			Engine.Step(0.02f);
			top = Math.Max(top, player.transform.position.y);
			cubeTop = Math.Max(cubeTop, cube.transform.position.y);
		}
		Assert.Equal(enabled, top > 3);
		Assert.Equal(enabled, cubeTop > 3);
		Assert.Equal(enabled, pad.transform.Find("Mesh").audio.played.Count > 1);
	}

	[Fact]
	public void LaserStopsAtWallGoesOnFromLaserCubeAndLightsAcceptor()
	{
		// A laser at x -2 fires along +x into a laser cube at x 1. The cube is turned 90 degrees
		// about x, so its up, and the beam it passes on, points along +z toward the acceptor at z
		// 4.
		GameObject laser = null, cube = null, acceptor = null, door = null;
		Engine.Build(() =>
		{
			Scenes.Room(12, 12, 4);
			laser = Laser(new Vector3(-2, 0.3f, 0));
			cube = Box(new GameObject("LaserCube", typeof(Rigidbody), typeof(TLaserCube)), Vector3.one * 0.6f);
			cube.transform.position = new Vector3(1, 0.3f, 0); cube.transform.rotation = Quaternion.Euler(90, 0, 0); cube.layer = 21;
			acceptor = Box(Device("TLaserAcceptor", new Vector3(1, 0.3f, 4), true), Vector3.one * 0.5f);
			door = Door(new Vector3(-4, 0, 4), acceptor);
			door.GetComponent<TObject>().UseMechanicActivation = false;
		});
		Engine.Run(1);
		TLaserBeam beam = laser.GetComponentInChildren<TLaserBeam>();
		// While the cube catches the beam, the first beam's pointer is hidden.
		Assert.False(beam.pointer.renderer.enabled);
		TLaserBeam next = cube.GetComponentInChildren<TLaserBeam>();
		Assert.Same(next.gameObject, cube.GetComponent<TLaserCube>().Child);
		// The relayed beam stops at the acceptor's near face: a 0.5 box centred at z 4 has that
		// face at z 3.75.
		Near(new Vector3(1, 0.3f, 3.75f), next.pointer.transform.position);
		Assert.True(acceptor.GetComponent<TObject>().Active);
		Assert.InRange(door.GetComponent<TDoor>().LeftDoor.localPosition.y, 0.9f, 1f);
		// Moving the cube to z -3 takes it out of the path, so the beam runs on to x 6, the
		// relayed beam object is destroyed and the acceptor goes inactive.
		cube.transform.position = new Vector3(1, 0.3f, -3);
		Engine.Run(1);
		Assert.True(beam.pointer.renderer.enabled && beam.sparks.particleEmitter.emit);
		Near(new Vector3(6, 0.3f, 0), beam.pointer.transform.position);
		// The line's second point is in the beam's local frame, whose up runs along +x after the
		// -90 degree turn. Its y is therefore the length: 8.1, against the 8 units from x -2 to x
		// 6.
		Assert.Equal(8.1f, beam.GetComponent<LineRenderer>().GetPosition(1).y, 3);
		Assert.False(next);
		Assert.False(acceptor.GetComponent<TObject>().Active);
		Assert.InRange(door.GetComponent<TDoor>().LeftDoor.localPosition.y, 0f, 0.1f);
	}

	/// <summary>
	/// The bridge at x -2 stays off until its switch is pressed. The Platform's local y scale is
	/// 0.01 when off and the hit distance plus 0.01 when on.
	/// </summary>
	[Fact]
	public void LightBridgeStretchesToWhatItsBeamHits()
	{
		GameObject sw = null, bridge = null;
		Engine.Build(() => { Scenes.Room(12, 6, 4); sw = Switch(new Vector3(0, 1, 2)); bridge = HardLight(new Vector3(-2, 1, 0), sw); });
		Transform platform = bridge.transform.Find("Ray/Platform");
		Engine.Run(0.5f);
		Assert.Equal(0.01f, platform.localScale.y, 4);
		sw.BroadcastMessage("Press");
		Engine.Run(0.5f);
		// From x -2 to x 6 is 8 units, giving 8.01, and the platform centre sits midway at x 2.
		Assert.Equal(8.01f, platform.localScale.y, 3);
		Near(new Vector3(2, 1, 0), platform.position);
		// A second Build adds a wall centred at x 2.5 and 1 wide. Its near face at x 2 is four
		// units from the emitter, giving 4.01 with no further press.
		Engine.Build(() => Scenes.Wall(new Vector3(2.5f, 1, 0), new Vector3(1, 2, 2)));
		Engine.Run(0.5f);
		Assert.Equal(4.01f, platform.localScale.y, 3);
		sw.BroadcastMessage("Press");
		Engine.Run(0.5f);
		Assert.Equal(0.01f, platform.localScale.y, 4);
		// Switched off by the second press, the bridge lamp shows Grey.
		Assert.Equal(Grey, LampColor(bridge.GetComponent<THardLight>().MeshBase));
	}

	/// <summary>
	/// An emitter at x -7 beams along +x over a player at x -4 and a cube at x -2. Switched on,
	/// both move toward +x and the cube rises above 0.8. Switched off, both lose AntiGravityIT and
	/// the half-unit cube settles near y 0.25.
	/// </summary>
	[Fact]
	public void AntiGravityBeamFloatsPlayerAndCubeAlongIt()
	{
		GameObject sw = null, player = null, cube = null;
		Engine.Build(() =>
		{
			Scenes.Room(16, 8, 4); Scenes.Controller();
			sw = Switch(new Vector3(0, 1, 3));
			AntiGravity(new Vector3(-7, 1, 0), sw);
			player = Scenes.Player(new Vector3(-4, 0, 0));
			cube = Cube(new Vector3(-2, 1, 0));
			// A marker left with no beam, and a body with no rigidbody.
			cube.AddComponent<AntiGravityIT>();
			new GameObject("Statue", typeof(ObjectAntiGravity));
		});
		Engine.Run(1);
		Assert.Equal(-4, player.transform.position.x, 1);
		sw.BroadcastMessage("Press");
		Engine.Run(2);
		Assert.True(player.transform.position.x > -3.5f && cube.transform.position.x > -0.5f && cube.transform.position.y > 0.8f);
		Assert.True(player.GetComponent<AntiGravityIT>() && !cube.rigidbody.useGravity);
		// The cube already had an AntiGravityIT from the build, and entering the beam still leaves
		// exactly one.
		Assert.Single(cube.GetComponents<AntiGravityIT>());
		sw.BroadcastMessage("Press");
		Engine.Run(2);
		Assert.False(player.GetComponent<AntiGravityIT>() || cube.GetComponent<AntiGravityIT>());
		Assert.True(cube.rigidbody.useGravity);
		Assert.InRange(cube.transform.position.y, 0.2f, 0.3f);
	}

	// Scene N's exit stores CurrentLevel N-2, opens level N-1 and loads scene N+1 (scene 2 with qwe).
	[Theory]
	[InlineData(3, false, 1, 4)]
	[InlineData(5, true, 3, 2)]
	public void LevelExitSavesUnlocksAndLoadsNext(int scene, bool qwe, int current, int next)
	{
		GameObject player = null;
		// Registers Level0 to Level6, each the same room with an exit three units ahead of the
		// player, so every scene index the cases load exists.
		for (int i = 0; i < 7; i++)
			Engine.RegisterScene("Level" + i, () =>
			{
				Scenes.Room(6, 10, 4); Scenes.Controller();
				player = Scenes.Player(new Vector3(0, 0, -3));
				// Node with a null parent makes a top-level Exit. Its 6 by 2 by 2 box spans the
				// room's width, so walking forward reaches it.
				Box(Node("Exit", null, new Vector3(0, 1, 3), typeof(NextLevel)), new Vector3(6, 2, 2), true).GetComponent<NextLevel>().qwe = qwe;
			});
		Engine.LoadNow(scene);
		Engine.Run(0.5f);
		Assert.Equal(current, PlayerPrefs.GetInt("CurrentLevel"));
		// Walks until the loaded level index changes, so the asserts after it see the new scene.
		Walk(KeyCode.W, () => Application.loadedLevel != scene);
		Assert.Equal(1, PlayerPrefs.GetInt("Level" + (scene - 1) + "_Opened"));
		Assert.Equal(next, Application.loadedLevel);
	}

	// Colours of each device's lamp (its first renderer): active, enabled and waiting for its mechanics, disabled.
	[Theory]
	[InlineData("TButton", true, false, "green")]
	[InlineData("TButton", true, true, "red")]
	[InlineData("TButton", false, false, "grey")]
	[InlineData("TDoor", true, true, "green")]
	[InlineData("TDoor", false, false, "red")]
	[InlineData("TJumper", true, true, "red")]
	[InlineData("TJumper", false, false, "grey")]
	[InlineData("TCubeGenerator", true, true, "green")]
	[InlineData("TCubeGenerator", false, false, "red")]
	[InlineData("TLaser", true, false, "green")]
	[InlineData("TLaser", true, true, "red")]
	[InlineData("TLaser", false, false, "grey")]
	[InlineData("THardLight", false, false, "grey")]
	[InlineData("TAntiGravity", true, false, "green")]
	[InlineData("TAntiGravity", false, false, "grey")]
	public void LampShowsState(string kind, bool enable, bool mechanics, string colour)
	{
		GameObject d = null;
		Engine.Build(() =>
		{
			// Any kind not matched earlier in the chain builds an AntiGravity emitter.
			d = kind == "TButton" ? Button(Vector3.zero) : kind == "TDoor" ? Door(Vector3.zero) : kind == "TJumper" ? Jumper(Vector3.zero)
				: kind == "TCubeGenerator" ? Generator(Vector3.zero) : kind == "TLaser" ? Laser(Vector3.zero)
				: kind == "THardLight" ? HardLight(Vector3.zero) : AntiGravity(Vector3.zero);
			d.GetComponent<TObject>().Enable = enable;
			d.GetComponent<TObject>().UseMechanicActivation = mechanics;
		});
		Engine.Frames(2);
		// Reads the first renderer found on the device or its children.
		Assert.Equal(colour == "green" ? Green : colour == "red" ? Color.red : Grey, LampColor(d.GetComponentsInChildren<Renderer>()[0]));
		// For lasers the LensFlare light is on only in the green case.
		if (kind == "TLaser") Assert.Equal(colour == "green", d.transform.Find("LensFlare").light.enabled);
	}

	// A device is on while every object that powers it is Active; a dispenser makes a cube each time it comes on.
	[Fact]
	public void DeviceFollowsAllItsPowerSources()
	{
		GameObject a = null, b = null, gen = null;
		// The dispenser is powered by both switches a and b.
		Engine.Build(() => { a = Switch(Vector3.zero); b = Switch(Vector3.right); gen = Generator(Vector3.forward * 3, a, b); });
		Func<int> cubes = () => Engine.Objects.Count(o => o.name.StartsWith("CompanionCube(Clone)"));
		Action<GameObject> press = s => s.BroadcastMessage("Press");
		Engine.Frames(2);
		// With only a on, the lamp stays red. Once b is also on, it turns green and one cube is
		// made.
		press(a); Engine.Frames(2);
		Assert.Equal(Color.red, LampColor(gen.GetComponent<TCubeGenerator>().Base));
		press(b); Engine.Frames(2);
		Assert.Equal(Green, LampColor(gen.GetComponent<TCubeGenerator>().Base));
		Assert.Equal(1, cubes());
		// Turning a off, waiting 3 s and turning it back on brings the dispenser on again and
		// makes the second cube.
		press(a); Engine.Run(3);
		press(a); Engine.Frames(2);
		Assert.Equal(2, cubes());
	}

	// With inverting objects the emitter's Invert is on only while all of them are Active, read when its own state changes.
	[Theory]
	[InlineData("THardLight", 2, true, true)]
	[InlineData("THardLight", 2, false, false)]
	[InlineData("THardLight", 0, false, true)]
	[InlineData("TAntiGravity", 2, true, true)]
	[InlineData("TAntiGravity", 2, false, false)]
	[InlineData("TAntiGravity", 0, false, true)]
	public void InvertStateFollowsInvertingObjects(string kind, int inverting, bool pressB, bool invert)
	{
		GameObject a = null, b = null, d = null;
		Engine.Build(() =>
		{
			a = Switch(Vector3.zero); b = Switch(Vector3.right);
			d = kind == "THardLight" ? HardLight(Vector3.up, a) : AntiGravity(Vector3.up, a);
			// With inverting 0 the list is empty, and Invert, set true at build, stays true. With
			// a and b listed, it stays true only if b is pressed along with a.
			GameObject[] inv = inverting == 0 ? new GameObject[0] : new[] { a, b };
			if (d.GetComponent<THardLight>()) { d.GetComponent<THardLight>().InvertingObjects = inv; d.GetComponent<THardLight>().Invert = true; }
			else { d.GetComponent<TAntiGravity>().InvertingObjects = inv; d.GetComponent<TAntiGravity>().Invert = true; }
		});
		Engine.Frames(2);
		// b is pressed before a, so both are Active by the time a's press changes the emitter's
		// own state.
		if (pressB) b.BroadcastMessage("Press");
		a.BroadcastMessage("Press");
		Engine.Frames(2);
		Assert.Equal(invert, d.GetComponent<THardLight>() ? d.GetComponent<THardLight>().Invert : d.GetComponent<TAntiGravity>().Invert);
	}

	// Orders that come while the dispenser works wait; the latest is served first, one at a time.
	[Fact]
	public void DispenserServesLatestOrderFirst()
	{
		GameObject gen = null;
		Engine.Build(() =>
		{
			gen = Generator(Vector3.zero);
			TCubeGenerator g = gen.GetComponent<TCubeGenerator>();
			// Both automatic modes are on. Two cubes tagged "Deleted" name this dispenser as their
			// ParentGenerator, set up as a LaserCube first and then a CompanionCube.
			g.GenerateAutomaticallyOnStart = g.GenerateAutomaticallyOnDestroy = true;
			foreach (string kind in new[] { "LaserCube", "CompanionCube" })
			{
				GameObject old = Cube(Vector3.right * 3, kind);
				old.tag = "Deleted";
				old.GetComponent<DestroyObject>().ParentGenerator = gen;
			}
		});
		var made = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 400; i++)
		{
			Engine.Step(0.02f);
			// Each step records every newly appearing name containing "(Clone)_", in order of
			// first appearance, over 400 steps of 0.02 s (8 s).
			made.AddRange(Engine.Objects.Select(o => o.name).Where(n => n.Contains("(Clone)_") && !made.Contains(n)));
		}
		// Cutting each name at its first '(' leaves the kind. The first is the start cube; the
		// next two are the deleted cubes' orders, with the CompanionCube, set up second, served
		// before the LaserCube.
		Assert.Equal(new[] { "CompanionCube", "CompanionCube", "LaserCube" }, made.Select(n => n.Substring(0, n.IndexOf('('))));
	}

	// Cubes hold the button down; once the last one has dissolved on it, the button lets go.
	[Fact]
	public void ButtonHeldByCubesUntilLastLeaves()
	{
		GameObject button = null, a = null, b = null;
		// Two cubes rest on the button side by side, at x -0.25 and 0.25.
		Engine.Build(() => { Scenes.Room(4, 4, 4); button = Button(Vector3.zero); a = Cube(new Vector3(-0.25f, 0.5f, 0)); b = Cube(new Vector3(0.25f, 0.5f, 0)); });
		Engine.Run(1);
		Assert.True(button.GetComponent<TButton>().Pressed);
		// Tagging a as "Deleted" removes it within 1.5 s, while b alone keeps the lamp green.
		a.tag = "Deleted";
		Engine.Run(1.5f);
		Assert.False(a);
		Assert.Equal(Green, LampColor(button.GetComponent<TButton>().Base));
		b.tag = "Deleted";
		Engine.Run(2);
		Assert.Equal(Color.red, LampColor(button.GetComponent<TButton>().Base));
	}

	// The topmost ancestor reached through parents with the same tag.
	[Theory]
	[InlineData("Cube,Cube,Cube", 0)]
	[InlineData("Untagged,Cube,Cube", 1)]
	[InlineData("Cube,Player", 1)]
	public void GetParentClimbsSameTag(string tags, int found)
	{
		Transform t = null;
		// Each tag becomes an object named and tagged with it and parented to the one before. t
		// tracks the newest, so chain runs root first.
		var chain = tags.Split(',').Select(tag => { GameObject g = new GameObject(tag) { tag = tag }; g.transform.parent = t; t = g.transform; return g; }).ToArray();
		// The climb starts from the last object with its own tag. For "Untagged,Cube,Cube" it
		// stops at chain[1] because chain[0] is untagged. For "Cube,Player" the parent's tag
		// differs, so the Player itself is returned.
		Assert.Same(chain[found], Parent.GetParent(chain.Last(), chain.Last().tag));
	}
}
