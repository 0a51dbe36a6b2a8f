/*
 * Each test plays the main menu through the shared Start. Start resets the static preference
 * fields, reads the scene list and installs a scene loader that records every index it is asked
 * for. It then loads scene 0 and runs a few frames. Restart resets the engine and calls Start
 * again, standing for the next launch, so anything saved before it must be read back from storage.
 * Taps go through Find, relative to the "EZ GUI" root. Results are checked against `loaded`,
 * PlayerPrefs, ES2 files, shown panels and the `reports` list, which all tests share and Start
 * clears.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu played as the host plays it: the scenes of host/scenes.txt loaded from their files (a level
// scene is only noted, the level jobs test it), the interface from Resources/, taps on its buttons.
public class MainMenuTests
{
	/// <summary>
	/// Filled as "kind: text", so the tests match on prefixes such as "exception" and "url: ".
	/// </summary>
	static readonly List<string> reports = new List<string>();
	/// <summary>
	/// Scene indices in the order the loader was asked for them; Start replaces the list, so it
	/// only holds loads since the last start.
	/// </summary>
	static List<int> loaded;

	/// <summary>
	/// Subscribing here attaches the handler once however many tests run; subscribing in Start
	/// would add another handler at each start and repeat every report.
	/// </summary>
	static MainMenuTests()
	{
		Engine.Reported += (kind, text) => reports.Add(kind + ": " + text);
	}

	// A fresh start of the program on the data folder of this test.
	static void Start()
	{
		// Static fields survive from one test to the next in the same process, so each start puts
		// them back to known defaults.
		reports.Clear();
		MainMenuDriver.bLoadingFromInGame = false;
		PlayerPrefsScript.bQuitToMain = false;
		PlayerPrefsScript.difficulty = 1;
		PlayerPrefsScript.gCameraStyle = 0;
		PlayerPrefsScript.PCControls = true;
		PlayerPrefsScript.bGodMode = false;
		PlayerPrefsScript.musicVol = 1f;
		PlayerPrefsScript.soundVol = 1f;
		// host/ sits beside the Resources folder, in the folder that holds it.
		string root = Path.GetDirectoryName(Engine.ResourcesPath);
		// Only lines with a colon that do not start with "#" count, and a line's position here is
		// its scene index.
		string[] scenes = File.ReadAllLines(Path.Combine(root, "host", "scenes.txt")).Where(l => l.Contains(':') && !l.StartsWith("#")).ToArray();
		Engine.SceneNames = scenes.Select(l => l.Split(':')[0].Trim()).ToArray();
		loaded = new List<int>();
		// The index is recorded before anything is loaded, so scenes whose files are not loaded
		// still show up in `loaded`.
		Engine.SceneLoader = n =>
		{
			loaded.Add(n);
			// The file list is the text after the first colon, split on spaces; only a single-file
			// entry is loaded.
			string[] files = scenes[n].Substring(scenes[n].IndexOf(':') + 1).Trim().Split(' ');
			if (files.Length == 1)
				Engine.LoadScene(Path.Combine(root, "host", "scenes", files[0]));
		};
		Application.LoadLevel(0);
		Engine.Run(3);
	}

	static void Restart()
	{
		Engine.Reset();
		Engine.Quiet = true;
		Start();
	}

	static GameObject Find(string path)
	{
		return GameObject.Find("EZ GUI").transform.Find(path).gameObject;
	}

	static void Tap(string path)
	{
		// Tap returns false for a control that cannot take the tap, and the message names the
		// path; the two frames let the button's handlers run.
		Assert.True(Find(path).GetComponent<AutoSpriteControlBase>().Tap(), path + " cannot be tapped");
		Engine.Run(2);
	}

	static bool Shown(string path)
	{
		// activeInHierarchy is false when the object or any parent is inactive, so a hidden
		// panel's buttons count as hidden too.
		return Find(path).activeInHierarchy;
	}

	[Fact]
	public void NewGameWithoutSaveChoosesDifficultyAndLoadsTheFirstLevel()
	{
		TestWorld.Fresh();
		Start();
		// The title waits for Fire1 before the Pause Panel shows.
		TestWorld.Press("Fire1");
		Tap("MainMenu/Pause Panel/New Game");
		Assert.True(Shown("MainMenu/Confirm Difficulty Panel"));
		Tap("MainMenu/Confirm Difficulty Panel/Hard");
		// Scene 0 is the menu from Start and scene 1 the first level.
		Assert.Equal(new[] { 0, 1 }, loaded);
		Assert.Equal(2, PlayerPrefs.GetInt("iDifficulty"));
		Assert.Equal(0, PlayerPrefs.GetInt("SaveLevel"));
		Assert.Equal((int)DungeonLoadType.Initial, PlayerPrefs.GetInt("gLoadType"));
	}

	[Fact]
	public void NewGameOverASaveAsksFirstAndClearsIt()
	{
		TestWorld.Fresh();
		Start();
		PlayerPrefs.SetInt("SaveLevel", 2);
		// The save is written under a tag, and the later check asks for the file name alone.
		ES2.Save(1, "DTSQ_2.txt?tag=x");
		TestWorld.Press("Fire1");
		Tap("MainMenu/Pause Panel/New Game");
		Assert.True(Shown("MainMenu/Confirm Clear Panel"));
		Tap("MainMenu/Confirm Clear Panel/Yes Button");
		Tap("MainMenu/Confirm Difficulty Panel/Easy");
		Assert.False(ES2.Exists("DTSQ_2.txt"));
		Assert.Equal(0, PlayerPrefs.GetInt("iDifficulty"));
		Assert.Equal(1, loaded.Last());
	}

	[Fact]
	public void ContinueShowsOnlyTheSavesThereAreAndLoadsTheAutoSave()
	{
		TestWorld.Fresh();
		Start();
		TestWorld.Press("Fire1");
		// With no save at all, Continue stays hidden.
		Assert.False(Shown("MainMenu/Pause Panel/Continue"));
		PlayerPrefs.SetInt("SaveLevel", 2);
		ES2.Save(1, "AutoEasySave.txt?tag=x");
		// The saves are only looked at when the menu starts, hence the restart.
		Restart();
		TestWorld.Press("Fire1");
		Tap("MainMenu/Pause Panel/Continue");
		// There is only an auto-save, so the user save button refuses the tap.
		Assert.False(Find("MainMenu/Confirm Which To Load Panel/Save_User").GetComponent<UIButton>().Tap());
		Tap("MainMenu/Confirm Which To Load Panel/Save_Auto");
		// The scene loaded is the saved level, 2.
		Assert.Equal(2, loaded.Last());
		Assert.Equal(DungeonLoadType.LoadAutoSave, PlayerPrefsScript.gLoadType);
	}

	// Row n is level n: scene n on a PC, scene n + 1 on an Android device but the OUYA (a purchase level is scene 1).
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, 3, 3)]
	[InlineData(RuntimePlatform.Android, 1, 2)]
	public void LevelSelectListsTheUnlockedLevelsAndLoadsTheChosenOne(RuntimePlatform platform, int row, int scene)
	{
		TestWorld.Fresh();
		PlayerPrefs.SetInt("LastLevelUnlocked", 3);
		// Platform and device are static and are set before Start reads them; the finally block
		// puts the PC values back for the other tests.
		Engine.Platform = platform;
		Engine.DeviceModel = "Nexus7";
		try
		{
			Start();
			TestWorld.Press("Fire1");
			Tap("MainMenu/Pause Panel/Level Select");
			Engine.Run(10);
			Assert.Equal(3, Find("MainMenu/Level Select Panel/LevelSelect List").GetComponent<UIScrollList>().Count);
			// Row 1 is shown first, so reaching row n takes n − 1 taps: on a PC row 3 takes two
			// taps and loads scene 3, and on Android row 1 takes none and loads scene 2.
			for (int i = 1; i < row; i++)
				Tap("MainMenu/Level Select Panel/Next Level");
			Tap("MainMenu/Level Select Panel/Load Level");
			Assert.Equal(scene, loaded.Last());
		}
		finally
		{
			Engine.Platform = RuntimePlatform.WindowsPlayer;
			Engine.DeviceModel = "PC";
		}
	}

	[Fact]
	public void ChallengeMapsAreListedAndLoadTheirScene()
	{
		TestWorld.Fresh();
		Start();
		TestWorld.Press("Fire1");
		Tap("MainMenu/Pause Panel/Challenge Maps");
		var list = Find("MainMenu/Challenge Map Panel/Challenge Map List").GetComponent<UIScrollList>();
		Assert.Equal(2, list.Count);
		// The expected scene is read from the list item itself before it is tapped.
		int scene = list.GetItem(0).gameObject.GetComponent<ChallengeMapAdjustNameScript>().levelNumHD;
		Assert.True(list.TapItem(0));
		Engine.Step();
		Assert.Equal(scene, loaded.Last());
	}

	[Fact]
	public void OptionsAreKeptAndReadBackOnTheNextStart()
	{
		TestWorld.Fresh();
		Start();
		TestWorld.Press("Fire1");
		Tap("MainMenu/Pause Panel/Options");
		Tap("MainMenu/Options Panel/PC Controls");
		Tap("MainMenu/Options Panel/PC Controls");
		Tap("MainMenu/Options Panel/Difficulty");
		Tap("MainMenu/Options Panel/Camera Style Parent/Camera Style");
		Tap("MainMenu/Options Panel/AutoSave Parent/AutoSave");
		Find("MainMenu/Options Panel/Music/Music Slider").GetComponent<UISlider>().Slide(0.25f);
		Find("MainMenu/Options Panel/Sound Effects/SFX Slider").GetComponent<UISlider>().Slide(0.5f);
		Tap("MainMenu/Options Panel/Dev Button");
		Tap("MainMenu/Dev Panel/God Mode");
		Engine.Run(2);
		// The music volume reaches the playing source at once, before any restart.
		Assert.Equal(0.25f, GameObject.Find("BG Music").GetComponent<AudioSource>().volume);

		// Start resets the static fields, so what follows can only have come from what was saved.
		Restart();
		Assert.False(PlayerPrefsScript.PCControls);
		Assert.Equal(2, PlayerPrefsScript.difficulty);
		Assert.Equal(1, PlayerPrefsScript.gCameraStyle);
		Assert.True(PlayerPrefsScript.bGodMode);
		Assert.Equal(0.25f, PlayerPrefsScript.musicVol);
		Assert.Equal(0.5f, PlayerPrefsScript.soundVol);
		// One tap moved difficulty from its default 1 to 2, and the toggle shows the saved state.
		Assert.Equal(2, Find("MainMenu/Options Panel/Difficulty").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(0, Find("MainMenu/Options Panel/AutoSave Parent/AutoSave").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(1, Find("MainMenu/Dev Panel/God Mode").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(0.5f, Find("MainMenu/Options Panel/Sound Effects/SFX Slider").GetComponent<UISlider>().Value);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	[Fact]
	public void TitleMenuWarningHelpLinksAndQuit()
	{
		TestWorld.Fresh();
		Start();
		// While the warning is up, Fire1 does not bring in the Pause Panel.
		GameObject.Find("MainMenuDriver").SendMessage("DisplayWarning");
		TestWorld.Press("Fire1");
		Assert.False(Shown("MainMenu/Pause Panel"));
		GameObject.Find("MainMenuDriver").SendMessage("CloseWarning");
		TestWorld.Press("Fire1");
		Assert.True(Shown("MainMenu/Pause Panel"));

		Tap("MainMenu/Pause Panel/HelpButton");
		Assert.True(Shown("Help Panel Manager/HelpScreen1") && Shown("Help Panel Manager/Help Buttons"));
		Assert.False(Shown("MainMenu/Pause Panel"));
		Tap("Help Panel Manager/Help Buttons/Close");
		Assert.False(Shown("Help Panel Manager/HelpScreen1") || Shown("Help Panel Manager/Help Buttons"));
		Assert.True(Shown("MainMenu/Pause Panel"));

		Tap("MainMenu/Pause Panel/Twitter DM");
		// The link is reported by the engine rather than opened.
		Assert.Contains(reports, r => r.StartsWith("url: https://twitter.com/"));
		Tap("MainMenu/Pause Panel/Quit");
		Assert.True(Engine.QuitRequested);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	[Fact]
	public void QuittingToMainGoesThroughTransitAndSkipsTheIntro()
	{
		TestWorld.Fresh();
		Start();
		// These flags mark a return from a level before the last scene, the transit, is loaded.
		MainMenuDriver.bLoadingFromInGame = true;
		PlayerPrefsScript.bQuitToMain = true;
		Application.LoadLevel(Application.levelCount - 1);
		Engine.Run(6);
		// The transit leads straight back to scene 0, and the Pause Panel is shown without another
		// Fire1.
		Assert.Equal(new[] { 0, Application.levelCount - 1, 0 }, loaded);
		Assert.True(Shown("MainMenu/Pause Panel"));
	}
}
