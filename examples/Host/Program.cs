// The example plays the engine's part, and no more: it registers the scenes it builds in code (art is
// blank placeholders), loads the menu, clicks Play as the menu widget would, and drives a few seconds of
// keyboard and mouse input through a chamber of 01_Escape, printing what the game's objects show.
using System;
using iGUI;
using UnityEngine;

static class Program
{
	static PortalColisionController portals;
	static GameObject player, door;

	static void Main()
	{
		Engine.Reset();
		Engine.RegisterScene("logo", delegate { });
		Engine.RegisterScene("loading", delegate { });
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("01_Escape", Escape);
		Engine.RegisterScene("02_Balcons", delegate { });

		Engine.LoadNow("Menu");
		Engine.Frames(1);
		var menu = iGUICode_Menu.getInstance();
		Console.WriteLine("Menu: sound " + (menu.switch1.value ? "on" : "off") + ", play button \"" + menu.button1.label.text + "\"");
		menu.button1_Click(menu.button1);
		Engine.Frames(1);
		Console.WriteLine("Play clicked: scene " + Application.loadedLevelName + ", quality pref " + PlayerPrefs.GetInt("Quality"));

		Engine.Run(2);
		Console.WriteLine("Player at " + player.transform.position + ", facing " + player.transform.forward);
		Click(KeyCode.Mouse1);
		Console.WriteLine("Right button: portal 1 at " + portals.portal1.transform.position + ", facing " + portals.portal1.transform.up);
		Turn(-90);
		Click(KeyCode.Mouse0);
		Console.WriteLine("Turned left, left button: portal 2 at " + portals.portal2.transform.position + ", facing " + portals.portal2.transform.up);
		Turn(90);
		Walk(() => player.transform.position.x < -3.5f);
		Console.WriteLine("Walked into portal 1: player at " + player.transform.position + ", facing " + player.transform.forward);
		Walk(() => door.GetComponent<TObject>().Active);
		Console.WriteLine("On the button by the door: player at " + player.transform.position + ", door " + (door.GetComponent<TObject>().Active ? "open" : "closed"));
		Walk(() => Application.loadedLevelName != "01_Escape");
		Console.WriteLine("Reached the exit: scene " + Application.loadedLevelName + ", CurrentLevel " + PlayerPrefs.GetInt("CurrentLevel")
			+ ", Level2_Opened " + PlayerPrefs.GetInt("Level2_Opened"));
	}

	static void Click(KeyCode button)
	{
		Scenes.Tap(button);
		Engine.Run(0.6f);
	}

	// Mouse X turns the player 2.625 degrees a physics step per unit.
	static void Turn(float degrees)
	{
		Input.SetAxis("Mouse X", degrees / 2.625f / 40);
		Engine.Frames(40);
		Input.SetAxis("Mouse X", 0);
	}

	// Holds W until the condition holds (at most 10 s).
	static void Walk(Func<bool> until)
	{
		Input.Press(KeyCode.W);
		for (int i = 0; i < 500 && !until(); i++) Engine.Step(0.02f);
		Input.Release(KeyCode.W);
		Engine.Run(0.3f);
	}

	// The menu as its iGUI layout holds it: every widget its fields name.
	static void Menu()
	{
		var menu = new GameObject("Menu").AddComponent<iGUICode_Menu>();
		foreach (var field in typeof(iGUICode_Menu).GetFields())
			if (typeof(iGUIElement).IsAssignableFrom(field.FieldType)) field.SetValue(menu, new GameObject(field.Name).AddComponent(field.FieldType));
		menu.button1.label.text = "Play";
		menu.Soun = new GameObject("Music").AddComponent<AudioSource>();
	}

	// A chamber of 01_Escape: portal 1 goes on the wall ahead, portal 2 on the left wall; out of portal 2 the
	// way leads over a floor button that powers the door, and past the door to the exit.
	static void Escape()
	{
		portals = Scenes.Controller().GetComponent<PortalColisionController>();
		Scenes.Room(10, 10, 4);
		player = Scenes.Player(new Vector3(-2, 0, -3));
		GameObject button = Device("TButton", new Vector3(1, 0, -3));
		var b = button.GetComponent<TButton>();
		b.Base = Lamp(Part("Base", button, Vector3.zero), "button-light");
		b.Button = Part("Cap", button, Vector3.up * 0.03f).transform;
		foreach (bool byPlayer in new[] { true, false })
			Trigger(Part("Zone", button, Vector3.up * 0.5f), Vector3.one).AddComponent<TButtonPlayerZoneTrigger>().PlayerMode = byPlayer;
		door = Device("TDoor", new Vector3(2.5f, 0, -3), button);
		door.transform.rotation = Quaternion.Euler(0, 90, 0);
		var d = door.GetComponent<TDoor>();
		d.Base = Lamp(Part("Base", door, Vector3.up * 2), "door-light");
		d.LeftDoor = Part("Left", door, Vector3.zero).transform;
		d.RightDoor = Part("Right", door, Vector3.zero).transform;
		Trigger(Part("Front", door, new Vector3(0, 1, -1.5f)), new Vector3(3, 2, 3)).AddComponent<TDoorZoneFront>();
		Trigger(Part("Back", door, new Vector3(0, 1, 1.5f)), new Vector3(3, 2, 3)).AddComponent<TDoorZoneBack>();
		Trigger(Part("Exit", null, new Vector3(4.5f, 1, 0)), new Vector3(1, 2, 10)).AddComponent<NextLevel>();
	}

	static GameObject Device(string kind, Vector3 at, params GameObject[] power)
	{
		var go = new GameObject(kind);
		go.transform.position = at;
		var state = go.AddComponent<TObject>();
		state.UseMechanicActivation = true;
		state.EnablingObjects = power;
		go.AddComponent(kind);
		go.AddComponent<AudioSource>().clip = new AudioClip();
		return go;
	}

	static GameObject Part(string name, GameObject parent, Vector3 local)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		return go;
	}

	static Transform Lamp(GameObject go, string light)
	{
		go.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("metal"), new Material(light) };
		return go.transform;
	}

	static GameObject Trigger(GameObject go, Vector3 size)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return go;
	}
}
