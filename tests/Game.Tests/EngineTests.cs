/*
 * Runs a "Smoke" object carrying moveThis and a destroyThisTimed set to 1 through engine frames:
 * after 15 frames it has risen to a y between 0.4 and 0.6 and still exists, and after 20 more
 * frames it is gone.
 */
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void TimedObjectsMoveAndGoAway()
	{
		TestWorld.Fresh();
		var go = new GameObject("Smoke");
		go.AddComponent(typeof(moveThis));
		var timer = (destroyThisTimed)go.AddComponent(typeof(destroyThisTimed));
		timer.destroyTime = 1;
		Engine.Run(15);
		Assert.True(go.transform.position.y > 0.4f && go.transform.position.y < 0.6f);
		Assert.True(go);
		Engine.Run(20);
		Assert.False(go);
	}
}
