/*
 * Integration tests of picking up, carrying, turning and dropping cubes. Each test builds a scene
 * through Scenes, drives the game only through Input, Scenes.Tap and direct transform or tag
 * changes, and advances time with Engine.Run or Engine.Frames before asserting on
 * FPSDragObject.HoldObject, DragObject.IsHolderAssigned and transforms.
 */
using UnityEngine;
using Xunit;

public class CarryTests : World
{
	GameObject player, cube;
	FPSDragObject hand;

	// A room with the player at the centre facing +z and a cube on the floor before him, looking 30 degrees down.
	void Level(float cubeZ, System.Action more = null)
	{
		Engine.Build(() =>
		{
			Scenes.Controller();
			Scenes.Room(10, 10, 4);
			player = Scenes.Player(Vector3.zero);
			cube = Scenes.Cube(new Vector3(0, 0.3f, cubeZ));
			more?.Invoke();
		});
		hand = player.GetComponent<FPSDragObject>();
		// The game first runs half a second with no input. Mouse Y is then held at -1 for 0.4
		// seconds and reset to 0, so later steps start with a still view.
		Engine.Run(0.5f);
		Input.SetAxis("Mouse Y", -1);
		Engine.Run(0.4f);
		Input.SetAxis("Mouse Y", 0);
	}

	[Fact]
	public void EPicksUpTheNearestCubeWhichFollowsTheViewAndEDropsIt()
	{
		GameObject far = null;
		// The second cube is farther (z 1.9 against 1.2) and slightly off to the side, so only the
		// nearer cube should be taken. Its height staying at 0.3 shows it was never lifted.
		Level(1.2f, () => far = Scenes.Cube(new Vector3(0.2f, 0.3f, 1.9f)));
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.5f);
		Assert.Same(cube, hand.HoldObject);
		Assert.True(cube.GetComponent<DragObject>().IsHolderAssigned());
		Assert.Equal(0.3f, far.transform.position.y, 2);
		// The held cube must sit 1.3 ahead of and 0.35 below the player, in the player's local
		// space, within 0.05.
		Assert.InRange(Vector3.Distance(player.transform.TransformPoint(0, -0.35f, 1.3f), cube.transform.position), 0, 0.05f);
		// Holding Mouse X at 1 for 0.4 seconds should turn the player 45 to 60 degrees. The cube
		// must keep the same local offset and take the same yaw.
		Input.SetAxis("Mouse X", 1);
		Engine.Run(0.4f);
		Input.SetAxis("Mouse X", 0);
		Engine.Run(0.2f);
		Assert.InRange(player.transform.eulerAngles.y, 45, 60);
		Assert.InRange(Vector3.Distance(player.transform.TransformPoint(0, -0.35f, 1.3f), cube.transform.position), 0, 0.05f);
		Assert.Equal(player.transform.eulerAngles.y, cube.transform.eulerAngles.y, 1);
		Scenes.Tap(KeyCode.E);
		Engine.Run(1);
		Assert.Null(hand.HoldObject);
		Assert.False(cube.GetComponent<DragObject>().IsHolderAssigned());
		Assert.Equal(0.3f, cube.transform.position.y, 2);
		Scenes.Tap(KeyCode.E);
		Assert.Same(cube, hand.HoldObject);
	}

	[Fact]
	public void ACubeLeftBehindAWallIsLetGo()
	{
		Level(1.2f, () => Scenes.Wall(new Vector3(0, 2, 3), new Vector3(10, 4, 0.2f)));
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.3f);
		// Moving the player to z 4 puts the wall (z 3, 0.2 thick) between the player and the cube.
		// The cube should then be dropped short of the wall, on the floor.
		player.transform.position = new Vector3(0, 1, 4);
		Engine.Run(1);
		Assert.Null(hand.HoldObject);
		Assert.False(cube.GetComponent<DragObject>().IsHolderAssigned());
		Assert.InRange(cube.transform.position.z, 1, 2.9f);
		Assert.Equal(0.3f, cube.transform.position.y, 2);
	}

	[Theory]
	[InlineData("out of reach")]
	[InlineData("Deleted")]
	[InlineData("behind glass")]
	public void ECannotTake(string why)
	{
		// Only "out of reach" moves the cube, to z 2.6. "behind glass" adds a thin pane at z 0.7
		// across the line of sight.
		Level(why == "out of reach" ? 2.6f : 1.2f, () =>
		{
			if (why == "Deleted") cube.tag = "Deleted";
			if (why == "behind glass") Scenes.Wall(new Vector3(0, 0.8f, 0.7f), new Vector3(2, 1, 0.05f));
		});
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.5f);
		Assert.Null(hand.HoldObject);
		Assert.False(cube.GetComponent<DragObject>().IsHolderAssigned());
	}

	[Fact]
	public void ACubeDeletedInHandIsLetGo()
	{
		Level(1.2f);
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.3f);
		cube.tag = "Deleted";
		// A single frame after the cube is tagged must be enough for the hand to release it.
		Engine.Frames(1);
		Assert.Null(hand.HoldObject);
		Assert.False(cube.GetComponent<DragObject>().IsHolderAssigned());
	}

	[Fact]
	public void ACubeDestroyedInHandFreesTheHandForTheNext()
	{
		Level(1.2f);
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.3f);
		Object.Destroy(cube);
		// A fresh cube goes to the same spot, to check that the hand accepts a new cube after its
		// held one was destroyed.
		Engine.Build(() => cube = Scenes.Cube(new Vector3(0, 0.3f, 1.2f)));
		Engine.Run(0.3f);
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.3f);
		Assert.Same(cube, hand.HoldObject);
		Assert.True(cube.GetComponent<DragObject>().IsHolderAssigned());
	}

	[Theory]
	[InlineData(false, 90)]
	[InlineData(true, 0)]
	public void TheRotateButtonTurnsAHeldCubeAQuarterUnlessItRotatesFreely(bool free, float turn)
	{
		// FreeRotation is set while the scene is built. A locked cube should end a quarter turn
		// round y, and a free one unturned.
		Level(1.2f, () => cube.GetComponent<DragObject>().FreeRotation = free);
		Scenes.Tap(KeyCode.E);
		Engine.Run(0.3f);
		DragObject.btnRotate = true;
		Engine.Run(0.3f);
		DragObject.btnRotate = false;
		Engine.Run(0.3f);
		Assert.Equal(turn, cube.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void WalkingIntoACubePushesIt()
	{
		// The cube starts at z 1.5. Walking for 0.5 seconds and then coasting for 1 second should
		// shove it past z 2 while it stays on the floor.
		Level(1.5f);
		Input.Press(KeyCode.W);
		Engine.Run(0.5f);
		Input.Release(KeyCode.W);
		Engine.Run(1);
		Assert.True(cube.transform.position.z > 2);
		Assert.Equal(0.3f, cube.transform.position.y, 2);
	}

	[Fact]
	public void ACubeUnderThePlayerIsNotPushed()
	{
		Engine.Build(() =>
		{
			Scenes.Controller();
			Scenes.Room(10, 10, 4);
			cube = Scenes.Cube(new Vector3(0, 0.3f, 0));
			player = Scenes.Player(new Vector3(0, 0.6f, 0));
		});
		Engine.Run(1.5f);
		// The cube must move no more than a millimetre while the player comes to rest at a height
		// of 1.6.
		Assert.InRange(Vector3.Distance(new Vector3(0, 0.3f, 0), cube.transform.position), 0, 0.001f);
		Assert.Equal(1.6f, player.transform.position.y, 2);
	}
}
