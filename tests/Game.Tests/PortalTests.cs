using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

public class PortalTests : Chamber
{
	readonly ITestOutputHelper o;
	public PortalTests(ITestOutputHelper o) { this.o = o; }
	PortalColisionController pc;
	FpsWalker w;

	// The room of PlayerTests with the player at its middle facing +z, the gun open.
	void Level(Action more = null)
	{
		Engine.Build(() =>
		{
			pc = Scenes.Controller().GetComponent<PortalColisionController>();
			Scenes.Room(10, 10, 4);
			w = Scenes.Player(Vector3.zero).GetComponent<FpsWalker>();
			more?.Invoke();
		});
		Engine.Run(2);
	}
	// Mouse X turns the player 2.625 degrees a physics step per unit.
	static void Turn(float degrees)
	{
		Input.SetAxis("Mouse X", degrees / 2.625f / 40);
		Engine.Frames(40);
		Input.SetAxis("Mouse X", 0);
	}
	static void Shoot(KeyCode button) { Scenes.Tap(button); Engine.Run(0.6f); }

	[Fact]
	public void Explore()
	{
		GameObject pane = null;
		Level(() => pane = Scenes.Wall(new Vector3(3, 1.5f, 0), new Vector3(0.2f, 1, 1)));
		Scenes.Tap(KeyCode.Mouse1);
		Engine.Frames(1);
		o.WriteLine($"{pc.portal1.transform.position} {pc.portal1.transform.rotation} {pc.portal1.transform.Find("Frame").localScale} {Object.FindObjectOfType(typeof(HitWave))}");
		Engine.Run(0.6f);
		o.WriteLine($"{pc.portal1.transform.position} {pc.portal1.transform.Find("Frame").localScale} {Object.FindObjectOfType(typeof(HitWave))}");
		Turn(180); Shoot(KeyCode.Mouse0);
		o.WriteLine($"p2 {pc.portal2.transform.position} {pc.portal2.transform.up}");
		Turn(200); var old = pc.portal1; var old2 = pc.portal2; Shoot(KeyCode.Mouse1);
		o.WriteLine($"p1 {pc.portal1.transform.position} {(bool)old} {(bool)old2} {pc.portal2.transform.position} {pc.portal2.transform.rotation} {old2.transform.rotation}");
		Turn(70); old = pc.portal1; Shoot(KeyCode.Mouse1);
		o.WriteLine($"bad {pc.portal1.transform.position} {(bool)old} {w.transform.eulerAngles}");
		foreach (PortalShootSound s in Object.FindObjectsOfType(typeof(PortalShootSound))) o.WriteLine($"snd {s.audio.played.Count} {s.audio.played.FirstOrDefault()?.name}");
		foreach (var l in Engine.Log) o.WriteLine(l);
	}
}
