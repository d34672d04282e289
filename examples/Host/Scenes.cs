/*
 * Each factory creates live objects and sets their public fields directly; Node is the common
 * base, and Child, Box, Lamp and Sounder add to what it returns. Device pairs a TObject with a
 * script class found by name, and Button and Door lay out the named parts those scripts use.
 * Player assembles the whole rig and hands PortalShoot its portal, checker and wave prefabs, each
 * built through Engine.Prefab. Room, Wall and Cube supply geometry and carriable objects, with
 * layers and tags chosen to match what PortalColisionController filters on.
 */
using System;
using iGUI;
using UnityEngine;

// Builds what a scene holds: the player rig, the portal controller, walls, cubes, the chamber devices and
// the iGUI screens, for the example and the tests (which compile this file too). Call inside Engine.Build; scene files are not written.
public static class Scenes
{
	/// <summary>
	/// Bit 8 only (value 256), the layer Wall uses by default; Player assigns it to
	/// PortalShoot.layerMask.
	/// </summary>
	public const int Walls = 1 << 8;
	/// <summary>
	/// One shared clip instance, given to the PortalShootSound in every sound prefab.
	/// </summary>
	public static readonly AudioClip InvalidSurface = new AudioClip { name = "Portal_InvalidSurface" };

	// A key or mouse button held for one frame.
	public static void Tap(KeyCode key)
	{
		// The key is down for exactly one Engine.Frames(1) step, then released.
		Input.Press(key);
		Engine.Frames(1);
		Input.Release(key);
	}

	public static GameObject Child(GameObject parent, string name, int layer, Vector3 local)
	{
		GameObject go = Node(name, parent, local);
		go.layer = layer;
		return go;
	}

	// An object with the given components, under parent (if any) at a local position.
	public static GameObject Node(string name, GameObject parent, Vector3 at, params Type[] t)
	{
		// The parent is attached before localPosition is set, so at is relative to the parent;
		// with no parent it is the world position.
		GameObject g = new GameObject(name, t);
		if (parent) g.transform.parent = parent.transform;
		g.transform.localPosition = at;
		return g;
	}
	public static GameObject Lamp(GameObject g, string material)
	{
		// The metal material sits at index 0 and the named lamp material at index 1.
		g.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("metal"), new Material(material) };
		return g;
	}
	public static void Sounder(GameObject g) { g.AddComponent<AudioSource>().clip = new AudioClip(); }
	public static GameObject Box(GameObject g, Vector3 size, bool trigger = false)
	{
		BoxCollider c = g.AddComponent<BoxCollider>();
		c.size = size; c.isTrigger = trigger;
		return g;
	}
	// Test-chamber devices: a device object with its TObject and script, parts and lamps named as the
	// scripts look them up. kind is the device's class; the device follows the objects of power (all of them Active).
	public static GameObject Device(string kind, Vector3 at, bool mechanics, params GameObject[] power)
	{
		// kind must name a class in the assembly that defines TObject, for example "TButton"; that
		// component is added next to the TObject.
		GameObject d = new GameObject(kind, typeof(TObject), typeof(TObject).Assembly.GetType(kind));
		d.transform.position = at;
		TObject o = d.GetComponent<TObject>();
		o.UseMechanicActivation = mechanics;
		// With no power objects the array is empty, so TObject.Update never overrides Enable and
		// it stays true; with power, Enable holds only while every listed object is Active.
		o.EnablingObjects = power;
		return d;
	}
	public static GameObject Button(Vector3 at)
	{
		// Mechanics on and no power, so the button's Active follows MechanicsIsActive alone.
		GameObject b = Device("TButton", at, true);
		TButton s = b.GetComponent<TButton>();
		s.Base = Lamp(Node("Base", b, Vector3.zero), "button-light").transform;
		s.Button = Node("Cap", b, Vector3.up * 0.03f).transform;
		Sounder(b);
		// Two identical 1×1×1 trigger zones centred 0.5 above the base, one with PlayerMode true
		// and one with it false.
		foreach (bool player in new[] { true, false })
			Box(Node("Zone", b, Vector3.up * 0.5f, typeof(TButtonPlayerZoneTrigger)), new Vector3(1, 1, 1), true).GetComponent<TButtonPlayerZoneTrigger>().PlayerMode = player;
		return b;
	}
	public static GameObject Door(Vector3 at, params GameObject[] power)
	{
		// Active here needs both the powering objects' Active state and the door's own
		// MechanicsIsActive.
		GameObject d = Device("TDoor", at, true, power);
		TDoor s = d.GetComponent<TDoor>();
		s.Base = Lamp(Node("Base", d, Vector3.up * 2), "door-light").transform;
		s.LeftDoor = Node("Left", d, Vector3.zero).transform;
		s.RightDoor = Node("Right", d, Vector3.zero).transform;
		Sounder(d);
		// Front and back triggers are each 3 deep at local z -1.5 and +1.5, so together they cover
		// z -3..3 around the door.
		Box(Node("Front", d, new Vector3(0, 1, -1.5f), typeof(TDoorZoneFront)), new Vector3(3, 2, 3), true);
		Box(Node("Back", d, new Vector3(0, 1, 1.5f), typeof(TDoorZoneBack)), new Vector3(3, 2, 3), true);
		return d;
	}

	static Animation Clips(GameObject go, params (string name, float length)[] clips)
	{
		var a = go.AddComponent<Animation>();
		// Each clip is registered under its own name with the given length; the gun model gets
		// opening, idle, firered and firegreen.
		foreach (var c in clips) a.AddClip(new AnimationClip { name = c.name, length = c.length }, c.name);
		return a;
	}

	// An iGUI code object with every widget its fields name, as the exported layout holds it.
	public static MonoBehaviour Gui(Type type)
	{
		var ui = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
		// Every public field whose type derives from iGUIElement gets a new object named after the
		// field, carrying a component of exactly that type; all other fields stay unset.
		foreach (var f in type.GetFields())
			if (typeof(iGUIElement).IsAssignableFrom(f.FieldType)) f.SetValue(ui, new GameObject(f.Name).AddComponent(f.FieldType));
		return ui;
	}

	public static GameObject Controller()
	{
		// The tag matches the FindWithTag("PortalController") lookups in DragObject and
		// ModifiedSystemScript.
		var go = new GameObject("PortalController") { tag = "PortalController" };
		go.AddComponent<PortalColisionController>();
		return go;
	}

	public static GameObject Portal(int n)
	{
		return Engine.Prefab(() =>
		{
			// CreatePortals reads the Portal1 tag to choose the portal number. Make finds the
			// surface child by the name Portal_Shadow_Main. Its 2×3 box matches the opening x
			// -1..1, z -1.5..1.5, and the scanner's layer 14+n equals AddCollision's 15 or 16.
			var p = new GameObject("Portal" + n) { tag = "Portal" + n };
			var s = Child(p, "Portal_Shadow_Main", 4, Vector3.zero);
			s.tag = p.tag;
			var box = s.AddComponent<BoxCollider>();
			box.size = new Vector3(2f, 0.02f, 3f);
			box.isTrigger = true;
			Child(p, "Frame", 0, Vector3.zero).AddComponent<FrameAppear>();
			Child(p, "Scaner", 14 + n, Vector3.zero).AddComponent<ScanerScript>();
			return p;
		});
	}

	public static GameObject SoundPrefab()
	{
		return Engine.Prefab(() =>
		{
			var go = new GameObject("PortalShootSound");
			go.AddComponent<AudioSource>();
			go.AddComponent<PortalShootSound>().Portal_InvalidSurface = InvalidSurface;
			return go;
		});
	}

	static GameObject Checker()
	{
		return Engine.Prefab(() =>
		{
			var go = new GameObject("PortalCheck");
			// A small kinematic trigger sphere of radius 0.1 with gravity off.
			go.AddComponent<SphereCollider>().radius = 0.1f;
			go.collider.isTrigger = true;
			var rb = go.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;
			go.AddComponent<PortalPlacementCheck>().SoundObject = SoundPrefab();
			return go;
		});
	}

	static Transform Wave(string name)
	{
		return Engine.Prefab(() =>
		{
			var go = new GameObject(name);
			// Returned as a Transform because PortalShoot's wave fields take one.
			go.AddComponent<MeshRenderer>().material = new Material("HitWave");
			go.AddComponent<HitWave>();
			return go;
		}).transform;
	}

	// The player as a level holds it: standing with its feet at position, facing +z.
	public static GameObject Player(Vector3 position)
	{
		// The transform stands 1 above the feet, on layer 10, the layer the whole rig shares.
		var go = new GameObject("Player") { tag = "Player", layer = 10 };
		go.transform.position = position + Vector3.up;
		var walker = go.AddComponent<FpsWalker>();
		go.AddComponent<AudioSource>();
		go.AddComponent<FPSDragObject>();
		go.AddComponent<PushBodies>();
		var shoot = go.AddComponent<PortalShoot>();
		var joy = go.AddComponent<Joy>();
		// The same Joy feeds both look and gun sway.
		walker.Look = walker.GunHV = joy;
		walker.controller = go.GetComponent<CharacterController>();
		walker.Body = Child(go, "Body", 10, Vector3.zero);
		walker.Body.AddComponent<SphereCollider>().radius = 0.3f;
		walker.Body.collider.isTrigger = true;
		walker.Body.AddComponent<FpsBodyKeeper>();
		// Eyes sit 0.5 above the transform, 1.5 above the feet.
		walker.Eyes = Child(go, "PlayerEyes", 10, new Vector3(0, 0.5f, 0));
		walker.Eyes.tag = "MainCamera";
		walker.Eyes.AddComponent<Camera>().fieldOfView = 70;
		walker.GunCamera = Child(walker.Eyes, "GunCamera", 10, Vector3.zero);
		walker.GunCamera.AddComponent<Camera>();
		walker.Hands = Child(walker.Eyes, "Hands", 10, Vector3.zero);
		walker.GunHolder = Child(walker.Hands, "GunHolder", 10, Vector3.zero);
		walker.Gun = Child(walker.GunHolder, "Gun", 10, Vector3.zero);
		walker.GunModel = Child(walker.Gun, "GunModel", 10, Vector3.zero);
		Clips(walker.GunModel, ("opening", 1f), ("idle", 2f), ("firered", 0.3f), ("firegreen", 0.3f));
		walker.GunSound = Child(go, "GunSound", 10, Vector3.zero);
		walker.GunSound.AddComponent<AudioSource>();
		walker.GunCursor = Engine.Prefab(() => new GameObject("GunCursor", typeof(GUITexture)));
		walker.Gun_shoot_red = new AudioClip { name = "Gun_shoot_red" };
		walker.Gun_shoot_green = new AudioClip { name = "Gun_shoot_green" };
		shoot.mainCamera = walker.Eyes.camera;
		shoot.Portal1 = Portal(1).transform;
		shoot.Portal2 = Portal(2).transform;
		shoot.PortalCheck = Checker().transform;
		shoot.HitWaveIn = Wave("HitWaveIn");
		shoot.HitWaveOut = Wave("HitWaveOut");
		shoot.layerMask = Walls;
		// Every layer except eight. Among them are 2 (beam teleport partner), 4 (portal surface),
		// 9 (clones), 10 (player rig) and 15 and 16 (portals' scanned collision).
		shoot.layerMaskFail = ~(1 << 2 | 1 << 4 | 1 << 9 | 1 << 10 | 1 << 12 | 1 << 15 | 1 << 16 | 1 << 22);
		return go;
	}

	// A box wall (layer 8 takes portals) centred at center.
	public static GameObject Wall(Vector3 center, Vector3 size, int layer = 8)
	{
		// The default layer 8 is the one the Walls mask accepts for portals.
		var go = new GameObject("Wall") { layer = layer };
		go.transform.position = center;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	// Floor top at y 0, inside x -w/2..w/2, z -d/2..d/2, y 0..h; walls 1 thick, all of layer 8.
	public static GameObject[] Room(float w, float d, float h)
	{
		// For Room(10, 10, 4): the floor is centred at y -0.5, so its top is at 0. Side walls at x
		// ±5.5 have inner faces at ±5. The end walls are w+2 wide so they also close the corners.
		return new[]
		{
			Wall(new Vector3(0, -0.5f, 0), new Vector3(w + 2, 1, d + 2)),
			Wall(new Vector3(0, h + 0.5f, 0), new Vector3(w + 2, 1, d + 2)),
			Wall(new Vector3(-w / 2 - 0.5f, h / 2, 0), new Vector3(1, h, d)),
			Wall(new Vector3(w / 2 + 0.5f, h / 2, 0), new Vector3(1, h, d)),
			Wall(new Vector3(0, h / 2, -d / 2 - 0.5f), new Vector3(w + 2, h, 1)),
			Wall(new Vector3(0, h / 2, d / 2 + 0.5f), new Vector3(w + 2, h, 1)),
		};
	}

	public static GameObject Cube(Vector3 position, float size = 0.6f)
	{
		// Layer 11 is what PortalColisionController.FixedUpdate carries through portals; the tag
		// Cube and DragObject make it carriable.
		var go = new GameObject("Cube") { tag = "Cube", layer = 11 };
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = Vector3.one * size;
		go.AddComponent<Rigidbody>();
		go.AddComponent<DragObject>();
		return go;
	}
}
