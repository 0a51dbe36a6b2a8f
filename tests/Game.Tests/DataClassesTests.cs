using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DataClassesTests : IDisposable
{
	public DataClassesTests()
	{
		TestWorld.Fresh();
	}

	// The save slot lives in memory across worlds, so the one the saver test used is dropped.
	public void Dispose()
	{
		PreviewLabs.PlayerPrefs.Delete(1);
	}

	// Objects are built inactive, as scene objects not yet started, so only the calls below run.
	static GameObject InactiveObject(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void IceFromAnAttackSlowsTheTargetUntilItsTurnsRunOut()
	{
		// The dungeon master with the layers it looks up; removing a status redraws its indicators.
		GameObject dungeon = InactiveObject("Dungeon");
		new GameObject("Indicator").transform.parent = dungeon.transform;
		DungeonMaster dm = dungeon.AddComponent<DungeonMaster>();
		dm.gCamera = InactiveObject("Main Camera");
		new GameObject("CombatOnOff").AddComponent<CombatOnOffScript>();
		dm.GetObjectReferences();
		EntityInfo target = InactiveObject("Goblin").AddComponent<EntityInfo>();
		target.stats = new entityStats { entityName = "Goblin", healthMax = 20, movement = 4 };
		target.curHealth = 20;
		target.curMovement = 4;
		target.setDM(dm, null);
		target.AllocateStatusArrays();
		attackStats frostBolt = new attackStats();
		frostBolt.statusEffect = new StatusEffect { statusID = 2, statusType = statusEffects.ICE, hitChance = 100, minDamage = 1, maxDamage = 3, turnDuration = 2 };

		// As DungeonMaster applies an attack's status: a copy with the attacker's bonus (6 / 1.5).
		target.AddStatusEffect(new StatusEffect(frostBolt.statusEffect, (int)(6 / 1.5f)), null, false);

		Assert.Equal(2, target.curMovement);
		Assert.Equal((int)statusEffects.ICE, target.gStatusType[2]);
		Assert.Equal(new Vector3(5, 7, 2), target.gStatusInfo[2]);

		target.EndTurn();
		Assert.Equal(2, target.curMovement);
		Assert.Equal(new Vector3(5, 7, 1), target.gStatusInfo[2]);

		target.EndTurn();
		Assert.Equal(4, target.curMovement);
		Assert.Equal(0, target.GetCurrentStatus().length);
		Assert.Equal(0, target.gStatusType[2]);
		// The attack's own effect is untouched, ready for its next use.
		Assert.Equal(2, frostBolt.statusEffect.turnDuration);
		Assert.Equal(1, frostBolt.statusEffect.minDamage);
	}

	[Fact]
	public void GameDataSaverReloadsTheMembersTickedForAComponent()
	{
		GameObject hero = InactiveObject("Hero");
		EntityInfo entity = hero.AddComponent<EntityInfo>();
		GameDataSaver saver = hero.AddComponent<GameDataSaver>();

		// The editor's tick boxes: fields of EntityInfo and the Transform's position property.
		saver.BuildComponentFlagsList();
		int entityIndex = saver.GetComponentIndex(entity);
		FieldInfo[] fields = typeof(EntityInfo).GetFields();
		foreach (string name in new[] { "walkSpeed", "curHealth", "XPValue", "IsEnemy", "gStatusType" })
		{
			int f = Array.FindIndex(fields, x => x.Name == name);
			saver.componentFlags[entityIndex].fields[f] = true;
			saver.UpdateFieldFromFlag(entityIndex, f);
		}
		int xp = Array.FindIndex(fields, x => x.Name == "XPValue");
		saver.componentFlags[entityIndex].fields[xp] = false;
		saver.UpdateFieldFromFlag(entityIndex, xp);
		int transformIndex = saver.GetComponentIndex(hero.transform);
		int position = Array.FindIndex(typeof(Transform).GetProperties(), x => x.Name == "position");
		saver.componentFlags[transformIndex].properties[position] = true;
		saver.UpdatePropertyFromFlag(transformIndex, position);

		entity.walkSpeed = 1.5f;
		entity.curHealth = 7;
		entity.XPValue = 30;
		entity.IsEnemy = false;
		entity.gStatusType = new int[] { 0, 3, 0 };
		hero.transform.position = new Vector3(20, 0, -30);
		saver.Save("profile", 1, "hero");

		entity.walkSpeed = 9f;
		entity.curHealth = 1;
		entity.XPValue = 99;
		entity.IsEnemy = true;
		entity.gStatusType = new int[] { 5 };
		hero.transform.position = Vector3.zero;
		saver.Load("profile", 1, "hero");

		Assert.Equal(1.5f, entity.walkSpeed);
		Assert.Equal(7, entity.curHealth);
		Assert.False(entity.IsEnemy);
		Assert.Equal(new int[] { 0, 3, 0 }, entity.gStatusType);
		Assert.Equal(new Vector3(20, 0, -30), hero.transform.position);
		// Unticked again before saving, so it was not saved.
		Assert.Equal(99, entity.XPValue);
	}
}
