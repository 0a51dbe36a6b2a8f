using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestLevel;

// Credits, trophies and the overhead combat text, each through the game's own scripts: the credits
// panel of the menu (CreditsScript), a trophy picked up on a small level (TrophyInfo, PlayerPrefsX
// "bTrophies") and the damage text over a unit an enemy hits (EntityInfo.AddOverheadParticle,
// OverheadTextManager, OverheadTextScript).
public class MiscTests
{
	[Fact]
	public void CreditsScrollAndTheCreditsButtonStartsThemOver()
	{
		Fresh();

		// The menu's panels as the EZ GUI prefab holds them: the credits panel, its list, and the
		// menu's "Credits" button that brings the panel in and starts the credits over.
		GameObject menu = Make("MainMenu", null, typeof(UIPanelManager));
		GameObject main = Make("Pause Panel", menu.transform, typeof(UIPanel));
		GameObject panel = Make("Credits Panel", menu.transform, typeof(UIPanel));
		panel.SetActive(false);
		UIScrollList list = Make("Credits List", panel.transform, typeof(UIScrollList)).GetComponent<UIScrollList>();
		CreditsScript credits = Make("Credits", panel.transform, typeof(CreditsScript)).GetComponent<CreditsScript>();
		credits.scrollList = list;
		UIBtnChangePanel creditsButton = Make("Credits", main.transform, typeof(UIBtnChangePanel)).GetComponent<UIBtnChangePanel>();
		creditsButton.panel = "Credits Panel";
		creditsButton.scriptWithMethodToInvoke = credits;
		creditsButton.methodToInvoke = "StartOver";
		UIBtnChangePanel backButton = Make("Back Button", panel.transform, typeof(UIBtnChangePanel)).GetComponent<UIBtnChangePanel>();
		backButton.panel = "Pause Panel";
		menu.GetComponent<UIPanelManager>().initialPanel = main.GetComponent<UIPanel>();

		// In: the credits run from the top at 0.025 of the list a second, a quarter in 10 seconds.
		Assert.True(creditsButton.Tap());
		float start = Time.time;
		while (Time.time < start + 10f)
			Engine.Step();
		Assert.True(panel.activeSelf);
		Assert.False(main.activeSelf);
		Assert.InRange(list.ScrollPosition, 0.24f, 0.26f);

		// Back to the menu: the credits stand still while the panel is out.
		Assert.True(backButton.Tap());
		Engine.Run(30);
		Assert.True(main.activeSelf);
		Assert.False(panel.activeSelf);
		Assert.InRange(list.ScrollPosition, 0.24f, 0.26f);

		// In again: StartOver puts the credits back at the top and they scroll on from there.
		Assert.True(creditsButton.Tap());
		Engine.Run(2);
		Assert.InRange(list.ScrollPosition, 0f, 0.01f);
		start = Time.time;
		while (Time.time < start + 4f)
			Engine.Step();
		Assert.InRange(list.ScrollPosition, 0.09f, 0.11f);
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void PickedUpTrophyIsRecordedInTheTrophyPrefs()
	{
		TestLevel level = Build(4, 3);
		Engine.Run(2);
		// First run: the Dungeon's Awake wrote the 25 trophies, none found.
		Assert.Equal(new bool[25], PlayerPrefsX.GetBoolArray("bTrophies"));

		// A trophy (index 3) lying on tile (1, 2).
		GameObject trophyObject = new GameObject("Trophy");
		trophyObject.SetActive(false);
		trophyObject.transform.parent = level.dm.transform.Find("Static");
		trophyObject.transform.position = new Vector3(20, 0, -10);
		trophyObject.AddComponent<MeshRenderer>();
		trophyObject.AddComponent<AudioSource>().clip = new AudioClip();
		TrophyInfo trophy = trophyObject.AddComponent<TrophyInfo>();
		trophy.trophyIndex = 3;
		trophyObject.SetActive(true);
		Engine.Run(2);
		Assert.False(trophy.bFoundTrophy);

		// The player clicks it (DungeonGUI.HandleMouseSelect selects the object hit), on an iPhone,
		// where the count of trophies found is reported to Game Center (not signed in here).
		List<string> reports = new List<string>();
		System.Action<string, string> gameCenter = (kind, text) => { if (kind == "gamecenter") reports.Add(text); };
		Engine.Reported += gameCenter;
		Engine.Platform = RuntimePlatform.IPhonePlayer;
		try
		{
			Assert.True(trophy.OnObjectSelected(true));
		}
		finally
		{
			Engine.Platform = RuntimePlatform.WindowsPlayer;
			Engine.Reported -= gameCenter;
		}
		Engine.Run(2);
		Assert.Single(reports);
		Assert.Contains("Mega_Trophy_Hunter at 100%", reports[0]);

		bool[] found = PlayerPrefsX.GetBoolArray("bTrophies");
		Assert.Equal(25, found.Length);
		for (int i = 0; i < found.Length; i++)
			Assert.Equal(i == 3, found[i]);
		Assert.False(trophyObject.activeSelf);
		Assert.Equal(new[] { "[FLOAT_TEXT 238] [TROPHY_NAMES 3]" }, ((TestGUI)level.gui).notifications);
		// The "found a trophy" text floats over the trophy's tile.
		SpriteText text = level.tiles[1, 2].GetComponentInChildren<SpriteText>();
		Assert.NotNull(text);
		Assert.Equal(Color.yellow + "[FLOAT_TEXT 239]", text.Text);

		// The next time the level is played the same trophy knows it was found.
		GameObject again = new GameObject("Trophy");
		again.SetActive(false);
		again.transform.parent = level.dm.transform.Find("Static");
		again.AddComponent<TrophyInfo>().trophyIndex = 3;
		again.SetActive(true);
		Assert.True(again.GetComponent<TrophyInfo>().bFoundTrophy);
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void DamageTextFloatsOverAHitUnitThenGoesBackToThePool()
	{
		TestLevel level = Build(4, 3);
		EntityInfo hero = level.Spawn("Hero", 1, 0, false, 20, 5, 3);
		EntityInfo goblin = level.Spawn("Goblin", 1, 1, true, 20, 5, 3);
		Engine.Run(3);

		// The goblin's turn: it strikes the hero standing next to it.
		level.StartEnemyTurn(goblin);
		SpriteText shown = null;
		for (int frame = 0; frame < 120 && shown == null; frame++)
		{
			Engine.Step();
			shown = hero.GetComponentInChildren<SpriteText>();
		}

		// The damage, in red, over the hero, drawn by the overhead camera.
		Assert.NotNull(shown);
		int damage = 20 - hero.getHealth();
		Assert.True(damage > 0);
		Assert.Equal(Color.red + damage.ToString(), shown.Text);
		OverheadTextScript overhead = shown.GetComponent<OverheadTextScript>();
		Assert.True(overhead.IsActive());
		Engine.Step();
		Assert.Equal(480f, shown.transform.position.z, 3);

		// Two seconds later it is done and waits, under the manager, for the next hit.
		Engine.Run(70);
		Assert.False(overhead.IsActive());
		Assert.False(overhead.gameObject.activeSelf);
		Assert.Same(level.overheadText, overhead.transform.parent);
		Assert.Null(hero.GetComponentInChildren<SpriteText>());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}
