using UnityEngine;
using Xunit;

// The game's text tables (Resources/Localization) as the GUI reads them through DMLocalization.
public class LocalizationTests
{
	[Fact]
	public void PlayerWheelShowsTableTextAndNamesAMissingEntry()
	{
		TestWorld.Fresh();
		new GameObject("DMLocalization").AddComponent<DMLocalization>();
		GameObject ezGUI = (GameObject)Object.Instantiate(Resources.Load("EZ GUI Super High"));
		ezGUI.name = "EZ GUI";
		// The dungeon object stays asleep (there is no level here); only the GUI finds its EZ GUI objects.
		GameObject dungeon = new GameObject("Dungeon");
		dungeon.SetActive(false);
		DungeonMaster dm = dungeon.AddComponent<DungeonMaster>();
		DungeonGUI gui = dungeon.AddComponent<DungeonGUI>();
		gui.Awake();

		GameObject hero = new GameObject("Hero");
		hero.SetActive(false);
		EntityInfo info = hero.AddComponent<EntityInfo>();
		info.stats = new entityStats { entityName = "Hero", healthMax = 20, movement = 4, strength = 5, defense = 3 };
		info.curHealth = 12;
		info.curMovement = 3;
		PlayerInfo player = hero.AddComponent<PlayerInfo>();
		player.gEntityInfo = info;
		dm.gPlayerInfoList[0] = info;

		gui.PlayerWheelDescription(0);

		// Player 2 and 5 come from Resources/Localization/Player.txt; entry 138 is not there.
		SpriteText description = ezGUI.transform.Find("Sphere GUI Manager/Player GUI/Description").GetComponent<SpriteText>();
		Assert.Equal("HP: 12 / 20\nMove: 3 / 4\nStrength: 5\nDefense: 3\n\n[Player 138]", description.Text);
	}
}
