using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests : Chamber
{
	static GUITexture Pad(string name, float x)
	{
		GUITexture t = Make(name, typeof(GUITexture)).guiTexture;
		t.pixelInset = new Rect(x, 0, 100, 100);
		return t;
	}
	static void Touch(TouchPhase phase, float x, float dx = 0) { Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, 50), deltaPosition = new Vector2(dx, 0) }); }

	[Fact]
	public void TouchButtonsAndDragsReachThePlayer()
	{
		GameObject player = null, viewer = null;
		GUITexture jump = null;
		Engine.Build(() =>
		{
			Application.platform = RuntimePlatform.Android;
			Scenes.Room(6, 6, 6); Scenes.Controller();
			player = Scenes.Player(Vector3.zero);
			FpsWalker walker = player.GetComponent<FpsWalker>();
			walker.Move = player.AddComponent<Joystick>();
			jump = Pad("Jump", 700);
			jump.gameObject.AddComponent<TouchBool>().valuetouch = TouchTex.btnJump;
			viewer = Make("Viewer");
			TouchLook look = Node("Eyes", viewer, Vector3.zero, typeof(TouchLook)).GetComponent<TouchLook>();
			look.player = viewer; look.jumpTouchPad = jump; look.moveJoystick = walker.moveJoystick = Pad("Stick", 0);
		});
		Engine.Run(2);
		float top = 0;
		Touch(TouchPhase.Began, 750);
		for (int i = 0; i < 25; i++) { Engine.Step(0.02f); top = Mathf.Max(top, player.transform.position.y); }
		Assert.True(FpsWalker.btnJump && top > 1.3f);
		Assert.Equal(0.1f, jump.color.a, 3);
		Touch(TouchPhase.Ended, 300);
		Engine.Frames(1);
		Assert.False(FpsWalker.btnJump);
		Assert.Equal(0.5f, jump.color.a, 3);
		Touch(TouchPhase.Moved, 400, 10);
		Engine.Frames(5);
		Assert.Equal(350f, viewer.transform.eulerAngles.y, 1);
		Touch(TouchPhase.Moved, 50, 10);
		Engine.Frames(5);
		Assert.Equal(350f, viewer.transform.eulerAngles.y, 1);
	}
}
