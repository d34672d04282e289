using UnityEngine;
using Xunit;

public class SmokeTests : World
{
	[Fact]
	public void MenuSceneLoads()
	{
		Engine.RegisterScene("Menu", () => new GameObject("root"));
		Engine.LoadNow("Menu");
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
