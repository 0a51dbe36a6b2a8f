using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestLevel;

// The two parts joined: DungeonMaster's event queue (DungeonMaster.LevelEndAndEventQueue) running the one Teleport
// left after the repeats were dropped (DungeonMaster.SetEntity), as a TriggerInfo teleport queues it.
public class JoinTests
{
	// Receives queued events: "Hold" keeps the queue running until the test moves it on, "Mark"
	// moves it on itself as the game's events do when they end.
	class Recorder : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		public DungeonMaster dm;
		void Hold() { calls.Add("Hold"); }
		void Mark() { calls.Add("Mark"); dm.NextEventFromQueue(); }
	}

	[Fact]
	public void QueuedTeleportMovesTheHeroThenRunsTheNextEvent()
	{
		// A 3 x 3 floor; the hero on tile (0, 0).
		TestLevel level = Build(3, 3);
		DungeonMaster dm = level.dm;
		TileInfo[,] tiles = level.tiles;
		EntityInfo hero = level.Spawn("Hero", 0, 0, false, 20, 5, 3);
		for (int frame = 0; frame < 600 && dm.IsEventRunning(); frame++)
			Engine.Step();
		Assert.False(dm.IsEventRunning());
		Assert.Same(hero.transform, tiles[0, 0].getEntity());

		// The teleporter facing, as the trigger's own transform supplies it.
		GameObject trigger = new GameObject("Trigger");
		trigger.transform.rotation = Quaternion.Euler(0, 90, 0);
		Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
		recorder.dm = dm;

		// A running event holds the queue, so the teleport and the event after it wait their turn.
		dm.AddEventToQueue(recorder.gameObject, "Hold", null);
		dm.AddEventToQueue(dm.gameObject, "Teleport", new Transform[] { tiles[2, 2].transform, hero.transform, trigger.transform });
		dm.AddEventToQueue(recorder.gameObject, "Mark", null);
		Engine.Run(3);
		Assert.Equal(new[] { "Hold" }, recorder.calls);
		Assert.Same(hero.transform, tiles[0, 0].getEntity());
		Assert.True(dm.IsEventRunning());

		// The held event ends: the hero lands on the destination tile and, a second later, the
		// teleport moves the queue on to the next event.
		dm.NextEventFromQueue();
		Engine.Run(2);
		Assert.Equal(new Vector3(20, 0, -20), hero.transform.position);
		Assert.Equal(trigger.transform.rotation, hero.transform.rotation);
		Assert.Equal(new Vector2(2, 2), hero.getPosition());
		Assert.Same(hero.transform, tiles[2, 2].getEntity());
		Assert.Null(tiles[0, 0].getEntity());
		Assert.Equal(new[] { "Hold" }, recorder.calls);

		Engine.Run(120);
		Assert.Equal(new[] { "Hold", "Mark" }, recorder.calls);
		Assert.False(dm.IsEventRunning());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}
