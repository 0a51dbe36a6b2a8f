using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestLevel;

// Combat, the enemies' turn, XP and levelling, through the game's own code and its interface: a small
// level built the way a scene holds it (the interface loaded by InitializeDungeonScript, PlayerPrefs,
// the "Dungeon" object with its layers, Dungeon, DungeonMaster, DungeonGUI, the path grids and the floor
// tiles), loaded as scene 1 of the project's scene list; heroes and enemies spawned through
// DungeonMaster.EnableEntity. The player's part goes through the interface's buttons (Attack, End Turn,
// the ability arrows, the panels' Back buttons) and taps on the units, as the host sends them.
public class CombatTests
{
	// A tap on one of the interface's buttons, as the host's "tap <path>" sends it; then the frames.
	static void Tap(string path, int frames)
	{
		GameObject.Find("EZ GUI").transform.Find(path).GetComponent<AutoSpriteControlBase>().Tap();
		Engine.Run(frames);
	}

	// A tap on a unit (its tile is selected through the DungeonMaster); then the frames.
	static void TapUnit(EntityInfo unit, int frames)
	{
		unit.OnObjectSelected(true);
		Engine.Run(frames);
	}

	// The combat log line and the other texts the interface shows, as the host prints them.
	static bool Shown(string part)
	{
		return texts.Exists(t => t.StartsWith("[text]") && t.Contains(part));
	}

	static bool PanelIn(string name)
	{
		return texts.Contains("[panel] " + name + " in");
	}

	static string Log()
	{
		return string.Join("\n", texts);
	}

	[Fact]
	public void HeroAttacksTheEnemyUntilItDies()
	{
		TestLevel level = Load(5, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 1, false, 30, 6, 3);
		EntityInfo goblin = level.Spawn("Goblin", 1, 2, true, 12, 1, 3);
		goblin.XPValue = 10;
		Engine.Run(60);
		Assert.False(level.dm.bFreeMove);
		Assert.True(level.dm.bPlayerTurn);

		// The goblin is chosen as the target: the attack panel shows its chance and damage (6 at normal
		// difficulty, x1.1 = 7); Attack resolves the hit when the attack clip passes its event.
		TapUnit(goblin, 30);
		Assert.True(Shown("Attack_Chance: 100%"), Log());
		Assert.True(Shown("Attack_Damage: 7-7"), Log());
		Tap("HUD/Control Bar/Attack/Attack_Button", 120);
		Assert.Equal(5, goblin.getHealth());
		Assert.True(hero.HasAttacked());
		Assert.True(Shown("Text_0: RGBA(1.000, 1.000, 1.000, 1.000)Hero"), Log());
		Assert.True(Shown("HP_Label: HP: 5/12"), Log());

		// End of turn: the goblin hits back (1 x 0.8 = 1) and the heroes' turn is announced.
		Tap("HUD/EndButton_Bg/EndButton", 300);
		Assert.True(PanelIn("YourTurn Panel"), Log());
		Assert.Equal(29, hero.getHealth());
		Tap("Game Panel Manager/YourTurn Panel/Back Button", 30);
		Assert.True(level.dm.bPlayerTurn);
		Assert.Same(hero.transform, level.dm.GetEntity());
		Assert.False(hero.HasAttacked());

		// The second hit kills it: the death animation plays, then it leaves the level and its lists,
		// goes on the dead list, its XP goes to the party and the combat ends.
		TapUnit(goblin, 30);
		Tap("HUD/Control Bar/Attack/Attack_Button", 300);
		Assert.Equal(0, goblin.getHealth());
		Assert.False(goblin.gameObject.activeSelf);
		Assert.Empty(level.dm.GetEnemyList());
		// It drops gold on its tile (a 50% chance at normal difficulty; it does with this seed).
		Assert.NotNull(level.tiles[1, 2].gReward);
		Assert.Equal(10, level.tiles[1, 2].gReward.gRewardAmount);
		Assert.Contains("EntityGoblin", (object[])level.dm.sDeadList.ToBuiltin(typeof(object)));
		Assert.Equal(10, hero.GetComponent<PlayerInfo>().gCurrentXP);
		Assert.Equal(10, level.dm.statXPEarned);
		Assert.True(Shown("Goblin[INGAME_GUI 15]"), Log());
		Assert.True(level.dm.bFreeMove);
		Assert.True(Shown("CombatOnOff: [UI 107]"), Log());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	// A hero's weapon with the double-attack effect hits again, and that hit is scaled as the hero's own (x1.1 at normal
	// difficulty: 7 and 7), not as an enemy's (x0.8).
	[Fact]
	public void AWeaponsDoubleAttackHitsAgainAsTheHero()
	{
		TestLevel level = Load(5, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 1, false, 30, 6, 3);
		EntityInfo goblin = level.Spawn("Goblin", 1, 2, true, 20, 1, 3);
		Engine.Run(60);
		DungeonItem weapon = hero.GetComponent<PlayerInfo>().GetEquippedWeapon();
		weapon.statusEffect.statusType = statusEffects.DOUBLEATTACK;
		weapon.statusEffect.hitChance = 100;
		TapUnit(goblin, 30);
		Tap("HUD/Control Bar/Attack/Attack_Button", 120);
		Assert.Equal(6, goblin.getHealth());
	}

	// A path of n points costs n-1 movement (EntityInfo.EmbarkPath): one tile's step, one point.
	[Fact]
	public void AOneTileStepCostsOneMovementPoint()
	{
		TestLevel level = Load(5, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 0, false, 30, 6, 3);
		level.Spawn("Goblin", 1, 4, true, 12, 1, 3);
		Engine.Run(60);
		level.tiles[1, 1].OnObjectSelected(true);
		Engine.Run(3);
		level.tiles[1, 1].OnObjectSelected(true);
		Engine.Run(60);
		Assert.Same(hero.transform, level.tiles[1, 1].getEntity());
		Assert.Equal(2, hero.curMovement);
	}

	[Fact]
	public void EnemyTakesItsTurnMovingAndAttackingThenTheHeroesPlay()
	{
		TestLevel level = Load(6, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 0, false, 30, 6, 3);
		EntityInfo goblin = level.Spawn("Goblin", 1, 3, true, 12, 5, 3);
		Engine.Run(60);
		// The goblin sees the hero and pursues it.
		EnemyBehavior behavior = goblin.GetComponent<EnemyBehavior>();
		Assert.True(behavior.bEnemyVisible);
		Assert.Equal(EnemyStates.Pursue, behavior.gCurrentState);
		Assert.Equal(new[] { hero.transform }, behavior.gTargetList);

		// The hero has not attacked: End Turn asks first, Yes ends the turn.
		Tap("HUD/EndButton_Bg/EndButton", 10);
		Assert.True(PanelIn("Confirm End Turn Panel"), Log());
		Assert.True(level.dm.bPlayerTurn);
		Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button", 5);
		Assert.False(level.dm.bPlayerTurn);

		// The goblin walks up to the hero (two tiles) and strikes (5 x 0.8 = 4).
		Engine.Run(300);
		Assert.Same(goblin.transform, level.tiles[1, 1].getEntity());
		Assert.Null(level.tiles[1, 3].getEntity());
		Assert.Equal(26, hero.getHealth());
		Assert.True(Shown("Text_0: RGBA(1.000, 1.000, 1.000, 1.000)Goblin"), Log());

		// Back to the heroes: the turn is announced, the hero is selected again, fresh for its turn.
		Assert.True(PanelIn("YourTurn Panel"), Log());
		Tap("Game Panel Manager/YourTurn Panel/Back Button", 30);
		Assert.True(level.dm.bPlayerTurn);
		Assert.Same(hero.transform, level.dm.GetEntity());
		Assert.Equal(3, hero.getMovement());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void TheEscortFollowsTheHeroesBeforeTheEnemiesMove()
	{
		// The escort level as the host loads it (host/maps/escort.map): the princess, the party's escort, whom
		// DungeonMaster keeps apart, stands away from the heroes; a skeleton sees them.
		Fresh();
		Program.Setup();
		Application.LoadLevel(System.Array.IndexOf(Engine.SceneNames, "11 Escort"));
		Engine.Step();
		TestWorld.Wait(8);
		DungeonMaster dm = GameObject.Find("Dungeon").GetComponent<DungeonMaster>();
		EntityInfo escort = GameObject.Find("Dungeon/Dynamic/Princess").GetComponent<EntityInfo>();
		Assert.Same(escort.transform, dm.GetEscort());
		Assert.DoesNotContain(dm.GetPlayerList(), t => t == escort.transform);

		// After the heroes' turn the escort walks (three steps) towards them, then the skeleton takes its turn.
		Tap("HUD/EndButton_Bg/EndButton", 5);
		Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button", 400);
		Assert.Equal(new Vector2(3, 6), escort.getPosition());
		int escortTurn = texts.IndexOf("[text] Player_Name: Princess");
		int enemyTurn = texts.FindIndex(t => t.StartsWith("[warn] Enemy turn: Skeleton"));
		Assert.True(escortTurn >= 0 && escortTurn < enemyTurn, Log());
		Assert.True(PanelIn("YourTurn Panel"), Log());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void PoisonFromAnAttackTicksEachTurnThenEnds()
	{
		TestLevel level = Load(5, 3);
		attackStats venom = Attack("Venom", 1);
		venom.statusEffect = new StatusEffect { statusID = (int)StatusID.Zombie_Poison, statusType = statusEffects.POISON, hitChance = 100, minDamage = 3, maxDamage = 3, turnDuration = 2 };
		// Aegon's six wheel slots: Hit, Venom, three more, Defend. With 20 XP he is level 2 from the
		// start, so Venom is known.
		EntityInfo hero = level.Spawn("Aegon", 1, 1, false, 30, 1, 3, venom, Attack("Bash", 3), Attack("Cleave", 4), Attack("Rally", 0));
		hero.GetComponent<PlayerInfo>().gCurrentXP = 20;
		EntityInfo goblin = level.Spawn("Goblin", 1, 2, true, 40, 1, 3);
		Engine.Run(60);

		// Venom is chosen on the ability wheel (its second slot, then Select); the hero poisons the
		// goblin ((1 + 1 strength) x 1.1 = 2).
		Tap("HUD/Ability_Bg/Ability_TapForInfo", 30);
		Assert.True(PanelIn("Ability GUI"), Log());
		Tap("Sphere GUI Manager/Ability GUI/Sphere/Aegon/Container2/Button2", 30);
		Tap("Sphere GUI Manager/Ability GUI/Select Button", 30);
		Assert.True(texts.Contains("[panel] Ability GUI out"), Log());
		Assert.Equal(1, hero.getCurrentAttackIndex());
		TapUnit(goblin, 30);
		Tap("HUD/Control Bar/Attack/Attack_Button", 120);
		Assert.Equal(38, goblin.getHealth());
		Assert.True(goblin.HasStatusEffect());

		// Each of the goblin's next two turns starts with the poison (3 x 1.1 = 3, shown in the combat
		// log); then it wears off.
		int[] healthAfterTurn = new int[3];
		bool[] poisonShown = new bool[3];
		for (int turn = 0; turn < 3; turn++)
		{
			// After the first turn the hero has not attacked, so ending the turn asks first.
			Tap("HUD/EndButton_Bg/EndButton", 5);
			if (turn > 0)
				Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button", 5);
			Engine.Run(300);
			Assert.True(PanelIn("YourTurn Panel"), Log());
			Tap("Game Panel Manager/YourTurn Panel/Back Button", 30);
			healthAfterTurn[turn] = goblin.getHealth();
			poisonShown[turn] = Shown("Goblin[INGAME_GUI 5]RGBA(0.765, 0.000, 0.659, 1.000)[INGAME_GUI 26]");
			texts.Clear();
		}
		Assert.Equal(new[] { 35, 32, 32 }, healthAfterTurn);
		Assert.Equal(new[] { true, true, false }, poisonShown);
		Assert.False(goblin.HasStatusEffect());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void KillingEnemiesLevelsTheHeroUpThroughItsLevelTable()
	{
		TestLevel level = Load(5, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 1, false, 30, 6, 3, Attack("Cleave", 9));
		EntityInfo goblin = level.Spawn("Goblin", 1, 2, true, 5, 1, 3);
		PlayerInfo player = hero.GetComponent<PlayerInfo>();
		Engine.Run(60);
		// Level 1 from the table: its first ability and Defend, not yet Cleave.
		Assert.Equal(1, player.gCurrentLevel);
		Assert.False(hero.attacks[1].enabled);
		Tap("HUD/Ability_Bg/Ability_Next", 5);
		Assert.Equal(2, hero.getCurrentAttackIndex());
		Tap("HUD/Ability_Bg/Ability_Previous", 5);
		Assert.Equal(0, hero.getCurrentAttackIndex());

		TapUnit(goblin, 30);
		Tap("HUD/Control Bar/Attack/Attack_Button", 300);
		Assert.False(goblin.gameObject.activeSelf);
		Assert.Equal(20, player.gCurrentXP);

		// The first level-up ever is announced first; the level-up follows when it is closed.
		Assert.True(PanelIn("Notification Panel"), Log());
		Assert.True(Shown("Text: [Dialog 237]"), Log());
		Tap("Game Panel Manager/Notification Panel/Back Button", 300);
		Assert.Equal(2, player.gCurrentLevel);
		Assert.Equal(35, hero.getHealthMax());
		Assert.Equal(35, hero.getHealth());
		Assert.Equal(1, hero.stats.strength);
		Assert.Equal(1, hero.stats.defense);
		Assert.True(hero.attacks[1].enabled);
		Assert.True(PanelIn("ParchmentPopup"), Log());
		Assert.True(Shown("LoreText: [#4A2609][Dialog 233]"), Log());
		Assert.True(Shown("Cleave"), Log());

		// Closing the parchment: the new ability can now be chosen.
		Tap("Game Panel Manager/ParchmentPopup/Close Button", 30);
		Tap("HUD/Ability_Bg/Ability_Next", 5);
		Assert.Equal(1, hero.getCurrentAttackIndex());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void WhenTheHeroesFallTheGameIsOverAndRestartsFromTheAutoSave()
	{
		TestLevel level = Load(5, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 1, false, 3, 1, 3);
		EntityInfo goblin = level.Spawn("Goblin", 1, 2, true, 30, 10, 3);
		Engine.Run(60);

		Tap("HUD/EndButton_Bg/EndButton", 10);
		Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button", 300);
		Assert.Equal(0, hero.getHealth());
		Assert.Contains("EntityHero", (object[])level.dm.sDeadList.ToBuiltin(typeof(object)));
		// The first death ever brings a hint, which holds the game until it is closed.
		Assert.True(Shown("Text: [COMBATICONS 72]"), Log());
		Tap("Game Panel Manager/Notification Panel/Back Button", 120);

		// The hero falls and leaves the level; with no hero left the game is lost.
		Assert.False(hero.gameObject.activeSelf);
		Assert.Empty(level.dm.GetPlayerList());
		Assert.True(Shown("Hero has died!"), Log());
		Assert.True(Shown("Text: [MSG 85]"), Log());
		Assert.True(level.dm.bGameOver);
		Assert.True(level.gui.GameEnded());

		// Closing the defeat notice restarts the level from its autosave.
		int loads = level.loads;
		Tap("Game Panel Manager/Notification Panel/Back Button", 1);
		Assert.True(PanelIn("Restart Panel"), Log());
		Assert.Equal(loads + 1, level.loads);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("[log] Loading Game... LoadAutoSave, False", texts);
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}
