using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DbgTests : Chamber
{
	readonly ITestOutputHelper o; public DbgTests(ITestOutputHelper o) { this.o = o; }
	[Fact] public void Dbg()
	{
		GameObject sw = null, player = null, cube = null, ag = null;
		Engine.Build(() =>
		{
			Scenes.Room(16, 8, 4); Scenes.Controller();
			sw = Switch(new Vector3(0, 1, 3));
			ag = AntiGravity(new Vector3(-7, 1, 0), sw);
			player = Scenes.Player(new Vector3(-4, 0, 0));
			cube = Cube(new Vector3(-2, 1, 0));
		});
		Engine.Run(1);
		sw.BroadcastMessage("Press");
		for (int i = 0; i < 100; i++)
		{
			Engine.Step(0.02f);
			var z = ag.transform.Find("Ray/Zone");
			if (i % 5 == 0) o.WriteLine(i + " " + player.transform.position + " cube " + cube.transform.position + " " + cube.rigidbody.velocity + " zone " + z.position + z.lossyScale + z.gameObject.layer + " " + (bool)player.GetComponent<AntiGravityIT>());
		}
		o.WriteLine(string.Join("\n", Engine.Log));
	}
}
