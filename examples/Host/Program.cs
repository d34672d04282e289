// The example plays the engine's part, and no more: it registers the scenes it builds in code (art is
// blank placeholders), loads the menu, clicks Play as the menu widget would, and drives a few seconds of
// keyboard and mouse input through a chamber of 01_Escape, printing what the game's objects show.
using System;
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
		var menu = (iGUICode_Menu)Scenes.Gui(typeof(iGUICode_Menu));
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
		GameObject button = Scenes.Button(new Vector3(1, 0, -3));
		door = Scenes.Door(new Vector3(2.5f, 0, -3), button);
		door.transform.rotation = Quaternion.Euler(0, 90, 0);
		Scenes.Box(Scenes.Node("Exit", null, new Vector3(4.5f, 1, 0), typeof(NextLevel)), new Vector3(1, 2, 10), true);
	}
}
