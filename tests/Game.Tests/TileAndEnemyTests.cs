using UnityEngine;
using Xunit;
using static TestLevel;

// Floor tiles and the enemies' turn, on the shared small level (TestLevel): heroes and enemies
// (20 health, melee, 5 damage a hit) spawned through DungeonMaster.EnableEntity.
public class TileAndEnemyTests
{
	[Fact]
	public void TappedTileIsSelectedAndFoundByItsGridPosition()
	{
		TestLevel level = Build(4, 3);
		EntityInfo hero = level.Spawn("Hero", 0, 0, false, 20, 5, 3);
		Engine.Run(3);

		TileInfo tile = level.tiles[2, 3];
		Assert.Same(tile, level.dungeon.GetTileInfo(new Vector2(2, 3)));
		Assert.True(tile.OnObjectSelected(true));
		Engine.Run(3);
		Assert.Same(tile.transform, level.dm.GetSelected());

		// A second tap on the selected tile walks the hero there; the tile then holds it.
		Assert.True(tile.OnObjectSelected(true));
		Engine.Run(120);
		Assert.Same(hero.transform, tile.getEntity());
		Assert.Null(level.tiles[0, 0].getEntity());
		Assert.Same(tile, level.dm.GetTileInfoAtPosition(hero.getPosition()));
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void TheWalkGoesRoundClosedTiles()
	{
		TestLevel level = Build(3, 3);
		EntityInfo hero = level.Spawn("Hero", 0, 0, false, 20, 5, 3);
		Engine.Run(3);
		// The middle column is closed but for its last row, so the path to the far corner goes round it.
		foreach (int row in new[] { 0, 1 })
			level.dm.EnableNodeAtPosition(level.tiles[row, 1].transform.position, false, 5, null);

		TileInfo target = level.tiles[0, 2];
		target.OnObjectSelected(true);
		Engine.Run(3);
		target.OnObjectSelected(true);
		bool crossed = false;
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Step();
			foreach (int row in new[] { 0, 1 })
				crossed |= Vector3.Distance(hero.transform.position, level.tiles[row, 1].transform.position) < 1f;
		}
		Assert.Same(hero.transform, target.getEntity());
		Assert.False(crossed);
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void EnemyWithNoHeroInSightPatrolsOrEndsItsTurn()
	{
		TestLevel level = Build(10, 3);
		EntityInfo hero = level.Spawn("Hero", 0, 0, false, 20, 5, 3);
		EntityInfo guard = level.Spawn("Guard", 2, 9, true, 20, 5, 2);
		EntityInfo sleeper = level.Spawn("Sleeper", 0, 9, true, 20, 5, 2);
		// Sees the hero, so the party is in combat, but cannot move.
		EntityInfo watcher = level.Spawn("Watcher", 0, 2, true, 20, 5, 0);
		GameObject waypoint = new GameObject("Waypoint");
		waypoint.transform.position = new Vector3(50, 0, -20);
		EnemyBehavior patrol = guard.GetComponent<EnemyBehavior>();
		patrol.gPatrolPoints = new[] { waypoint.transform };
		patrol.gCurrentState = EnemyStates.Patrol;
		Engine.Run(3);
		Assert.Equal(0, patrol.GetTargetCount());
		Assert.Equal(0, sleeper.GetComponent<EnemyBehavior>().GetTargetCount());
		Assert.False(level.dm.bFreeMove);

		level.StartEnemyTurn(guard);
		Engine.Run(300);

		// Two steps (its movement) towards the waypoint at (2, 5).
		Assert.Same(guard.transform, level.tiles[2, 7].getEntity());
		Assert.Null(level.tiles[2, 9].getEntity());
		Assert.Equal(0, patrol.gPatrolPoint);
		Assert.Equal(EnemyStates.Patrol, patrol.gCurrentState);
		// The sleeper, with no target and no patrol, stayed put and passed its turn; so did the watcher
		// (an enemy has no Defend to take instead): the enemies' turn is over, the hero selected again.
		Assert.Same(sleeper.transform, level.tiles[0, 9].getEntity());
		Assert.Same(watcher.transform, level.tiles[0, 2].getEntity());
		Assert.True(level.dm.bPlayerTurn);
		Assert.Same(hero.transform, level.dm.GetEntity());
		Assert.Equal(20, hero.getHealth());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}
