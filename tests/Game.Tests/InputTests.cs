using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Gamepad, wheels, camera and touch input, played as the host plays them. A pad is plugged in by its name
// (Input.GetJoystickNames; a name the game does not know takes the NVIDIA mappings): its stick is "Joy1 Axis 2"
// (vertical) and its d-pad "Joy1 Axis 5"/"Joy1 Axis 6", its confirm "Fire1" in the menus and its buttons joystick 1's
// keys in a level. A finger on a control is AutoSpriteControlBase.Feed; FingerGestures' drag and twist are fed to the
// level's recognizers; the mouse's right button and axes orbit the camera, its wheel zooms.
public class InputTests
{
	const string Pad = "Controller (XBOX 360 For Windows)";
	static List<string> reports => TestWorld.Reports;

	// The program started with a pad plugged in (or none), on a scene of host/scenes.txt.
	static void Start(string pad, int scene)
	{
		reports.Clear();
		if (pad != null)
			Input.SetJoystickNames(new[] { pad });
		Program.Setup();
		Engine.ExecutionOrder["UIGamepadManager"] = -1;	// as the host: the pad is read before the menus take its Fire1
		Application.LoadLevel(scene);
		Engine.Step();
		Wait(scene == 0 ? 0.1f : 8);
	}


	static GameObject Gui(string path)
	{
		return GameObject.Find("EZ GUI").transform.Find(path).gameObject;
	}

	static DungeonMaster Dm()
	{
		return GameObject.Find("Dungeon").GetComponent<DungeonMaster>();
	}

	// One push of the pad's stick along an axis, then back to rest.
	static void Stick(string axis, float value)
	{
		Input.SetAxis(axis, value);
		Engine.Step();
		Input.SetAxis(axis, 0);
		Engine.Step();
	}

	static void PressKey(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step();
		Input.SetKey(key, false);
		Engine.Step();
	}

	// The control the pad's cursor stands beside.
	static string Focused()
	{
		return GameObject.Find("EZ GUI").GetComponentInChildren<UIGamepadManager>().gamepadCursor.parent.name;
	}

	// A finger down on a control at the first point, moved through the others, lifted at the last.
	static void Drag(string path, params float[] xs)
	{
		var control = Gui(path).GetComponent<AutoSpriteControlBase>();
		for (int i = 0; i < xs.Length; i++)
		{
			control.Feed(i == 0 ? POINTER_INFO.INPUT_EVENT.PRESS : POINTER_INFO.INPUT_EVENT.DRAG, new Vector3(xs[i], 0, 0));
			Engine.Step();
		}
		control.Feed(POINTER_INFO.INPUT_EVENT.RELEASE, new Vector3(xs[xs.Length - 1], 0, 0));
		Wait(0.5f);
	}

	static void Tap(string path)
	{
		Assert.True(Gui(path).GetComponent<AutoSpriteControlBase>().Tap(), path);
		Wait(0.5f);
	}

	[Fact]
	public void APadMovesFocusAcrossTheMainMenuAndPressesAButton()
	{
		TestWorld.Fresh();
		Start(Pad, 0);
		Press("Fire1");
		Assert.Equal("New Game", Focused());
		Stick("Joy1 Axis 2", 1);
		Assert.Equal("Level Select", Focused());	// Continue is hidden without a save
		Stick("Joy1 Axis 2", 1);
		Stick("Joy1 Axis 2", -1);
		Stick("Joy1 Axis 2", -1);
		Assert.Equal("New Game", Focused());
		Press("Fire1");
		Wait(0.5f);
		Assert.Equal("Easy", Focused());
		Stick("Joy1 Axis 2", 1);
		Press("Fire1");
		Wait(0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("iDifficulty"));
		Assert.Contains("scene 01 Level 1", reports);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// Up from Load Level enters the list; along the list the rows' own compasses have no neighbours, so their list's
	// compass steps to the next row (scrolling to it); down leaves by the list's neighbour.
	[Fact]
	public void ThePadWalksTheLevelListAndLoadsTheLevelItScrolledTo()
	{
		TestWorld.Fresh();
		PlayerPrefs.SetInt("LastLevelUnlocked", 3);
		Start(Pad, 0);
		Press("Fire1");
		Stick("Joy1 Axis 2", 1);
		Press("Fire1");
		Wait(0.5f);
		Assert.Equal("Load Level", Focused());
		var list = Gui("MainMenu/Level Select Panel/LevelSelect List").GetComponent<UIScrollList>();
		Stick("Joy1 Axis 2", -1);
		Assert.Equal("Label", Focused());	// the first row's
		Assert.Equal(0f, list.ScrollPosition);
		Stick("Joy1 Axis 5", -1);			// left of the first row: no row there
		Assert.Equal(0f, list.ScrollPosition);
		Stick("Joy1 Axis 5", 1);			// right: the next row of a horizontal list
		Assert.Equal(0.5f, list.ScrollPosition);
		Stick("Joy1 Axis 2", 1);
		Assert.Equal("Load Level", Focused());
		Press("Fire1");
		Wait(0.5f);
		Assert.Contains("scene 02 Level 2", reports);
	}

	// Held half a second, the HUD's ability button opens the wheel (DungeonInputDelegate); a drag snaps the wheel to the
	// nearest slot, a tap on a slot turns to it, the Left button turns back one; Select keeps the last ability that
	// could be chosen, Cancel the one the wheel opened on.
	[Fact]
	public void TheAbilityWheelTurnsToAnotherSlotAndSelectsIt()
	{
		TestWorld.Fresh();
		Start(null, 1);
		var roy = Dm().GetEntity().GetComponent<EntityInfo>();
		Assert.Equal(1, roy.getCurrentAttackIndex());
		HoldAbilityButton(POINTER_INFO.INPUT_EVENT.RELEASE);
		Assert.True(Gui("Sphere GUI Manager/Ability GUI").activeSelf);
		Assert.True(Dm().gPauseGame);
		Drag("Sphere GUI Manager/Ability GUI/DragButton", 0, -30, -70);	// 70 px: a slot and 10 degrees, snapped back
		Assert.Equal(2, roy.getCurrentAttackIndex());
		Tap("Sphere GUI Manager/Ability GUI/Sphere/Roy/Container4/Button4");
		Assert.Equal("text Description: Unlocked at Level 5", reports.Last());
		Press("Left");
		Wait(0.5f);
		Tap("Sphere GUI Manager/Ability GUI/Select Button");
		Assert.False(Gui("Sphere GUI Manager/Ability GUI").activeSelf);
		Assert.False(Dm().gPauseGame);
		Assert.Equal(2, roy.getCurrentAttackIndex());

		Tap("HUD/Ability_Bg/Ability_TapForInfo");
		Wait(0.5f);
		Drag("Sphere GUI Manager/Ability GUI/DragButton", 0, 40);	// 40 px the other way: one slot back
		Assert.Equal(1, roy.getCurrentAttackIndex());
		Drag("Sphere GUI Manager/Ability GUI/DragButton", 0, 400, 820);	// 13 slots and 40 px: from slot 1 round to 5
		Assert.Equal(5, roy.getCurrentAttackIndex());
		Tap("Sphere GUI Manager/Ability GUI/Cancel Button");
		Assert.Equal(2, roy.getCurrentAttackIndex());

		// A hold whose finger slides off the button before it lifts still lets the next hold open the wheel.
		HoldAbilityButton(POINTER_INFO.INPUT_EVENT.RELEASE_OFF);
		Tap("Sphere GUI Manager/Ability GUI/Cancel Button");
		HoldAbilityButton(POINTER_INFO.INPUT_EVENT.RELEASE);
		Assert.True(Gui("Sphere GUI Manager/Ability GUI").activeSelf);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// A finger held on the HUD's ability button for 40 frames, then lifted on it or off it.
	static void HoldAbilityButton(POINTER_INFO.INPUT_EVENT release)
	{
		var button = Gui("HUD/Control Bar/AbilityButton").GetComponent<UIButton>();
		button.Feed(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		for (int i = 0; i < 40; i++, Engine.Step())
			button.Feed(POINTER_INFO.INPUT_EVENT.NO_CHANGE, Vector3.zero);
		button.Feed(release, Vector3.zero);
		Wait(1);
	}

	// Once the group move ends both heroes stand on the board; the hero wheel opens on the selected one (Roy: portrait 1
	// is slot 2), a tap on Aegon's slot (portrait 0, slot 3) turns to him and a second tap closes the wheel on him.
	[Fact]
	public void ThePlayerWheelSelectsAnotherHero()
	{
		TestWorld.Fresh();
		Start(null, 1);
		GameObject.Find("Dungeon/Dynamic/Door_2_7").SendMessage("OnObjectSelected", true);
		Engine.Run(3);
		GameObject.Find("Dungeon/Dynamic/Door_2_7").SendMessage("OnObjectSelected", true);
		Wait(4);
		GameObject.Find("Dungeon/Floor/Tile_2_8").SendMessage("OnObjectSelected", true);
		Engine.Run(3);
		GameObject.Find("Dungeon/Floor/Tile_2_8").SendMessage("OnObjectSelected", true);
		Wait(8);
		Assert.False(Dm().bFreeMove);
		Assert.Equal("Roy", Dm().GetEntity().name);
		Tap("HUD/Control Bar/Player_Bg/Player_TapForInfo");
		Assert.True(Gui("Sphere GUI Manager/Player GUI").activeSelf);
		Tap("Sphere GUI Manager/Player GUI/Sphere/Container4/Button4");
		Assert.Equal("text Title: Aegon", reports.Last(r => r.StartsWith("text Title")));
		Tap("Sphere GUI Manager/Player GUI/Sphere/Container4/Button4");
		Wait(1);
		Assert.False(Gui("Sphere GUI Manager/Player GUI").activeSelf);
		Assert.Equal("Aegon", Dm().GetEntity().name);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// PC controls: the right mouse button held while the mouse moves orbits the camera, the wheel zooms (within 20 to
	// 80), a two-finger twist past 30 degrees turns the view a quarter and a one-finger drag pans the camera's target;
	// the screen turns with the device between its landscape sides.
	[Fact]
	public void TheCameraRotatesZoomsAndPans()
	{
		TestWorld.Fresh();
		Start(null, 1);
		var camera = GameObject.Find("Dungeon/Camera").transform;
		var target = GameObject.Find("Dungeon/CameraTarget").transform;
		float yaw = camera.eulerAngles.y;
		Input.SetMouse(new Vector3(400, 300, 0), 1, true);
		Input.SetAxis("Mouse X", 1);
		Input.SetAxis("Mouse Y", 0.1f);
		Engine.Step();
		Input.SetAxis("Mouse X", 0);
		Input.SetAxis("Mouse Y", 0);
		Input.SetMouse(new Vector3(400, 300, 0), 1, false);
		Engine.Step();
		Assert.Equal(yaw + 25, camera.eulerAngles.y, 2);	// 100 * distance 50 * 0.005 a unit of Mouse X

		float distance = Vector3.Distance(camera.position, target.position);
		Input.SetAxis("Mouse ScrollWheel", 0.5f);
		Engine.Step();
		Input.SetAxis("Mouse ScrollWheel", 0);
		Engine.Step();
		Assert.Equal(distance - 15, Vector3.Distance(camera.position, target.position), 2);
		Input.SetAxis("Mouse ScrollWheel", 5);
		Engine.Step();
		Input.SetAxis("Mouse ScrollWheel", 0);
		Engine.Step();
		Assert.Equal(20, Vector3.Distance(camera.position, target.position), 2);

		yaw = camera.eulerAngles.y;
		var twist = Object.FindObjectOfType(typeof(TwistRecognizer)) as TwistRecognizer;
		twist.FeedTwist(20);
		Engine.Step();
		Assert.Equal(yaw, camera.eulerAngles.y, 2);
		twist.FeedTwist(20);
		Wait(1);
		twist.EndTwist();
		Assert.Equal((yaw + 270) % 360, camera.eulerAngles.y, 1);

		Vector3 before = target.position;
		(Object.FindObjectOfType(typeof(DragRecognizer)) as DragRecognizer).FeedDrag(new Vector2(0, -200));
		Engine.Step();
		Assert.NotEqual(before, target.position);

		Input.SetDeviceOrientation(DeviceOrientation.LandscapeRight);	// the device turned over: the screen follows
		Engine.Step();
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// With a pad the level turns console controls on: the grid cursor starts on the party, the d-pad moves it a tile
	// (which way on the grid follows the camera's heading) and the confirm button (an unknown pad takes the NVIDIA
	// table: joystick 1 button 0) selects the tile under it, and a second time goes there.
	[Fact]
	public void ThePadMovesTheConsoleCursorAndSelectsTheTileUnderIt()
	{
		TestWorld.Fresh();
		Start(Pad, 1);
		var dm = Dm();
		Assert.True(dm.bConsoleControls);
		Assert.Equal(ControllerTypes.NVIDIA, dm.controllerType);
		Assert.Equal(new Vector3(10, 0, -10), dm.GetCursorPosition());
		Stick("Joy1 Axis 5", -1);
		Assert.Equal(new Vector3(20, 0, -10), dm.GetCursorPosition());
		PressKey(KeyCode.Joystick1Button0);
		PressKey(KeyCode.Joystick1Button0);
		Wait(4);
		Assert.Equal(new Vector3(20, 0, -10), dm.GetEntity().position);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// A Sony pad takes the Sony table: on Windows its joystick 1 button 6 turns the camera left a quarter.
	[Fact]
	public void ASonyPadIsRecognisedAndTurnsTheCameraWithItsOwnButton()
	{
		TestWorld.Fresh();
		Start("Sony PLAYSTATION(R)3 Controller", 1);
		Assert.Equal(ControllerTypes.Sony, Dm().controllerType);
		var camera = GameObject.Find("Dungeon/Camera").transform;
		float yaw = camera.eulerAngles.y;
		PressKey(KeyCode.Joystick1Button5);	// Rotate Right on the NVIDIA table, nothing on the Sony one
		Wait(1);
		Assert.Equal(yaw, camera.eulerAngles.y, 1);
		PressKey(KeyCode.Joystick1Button6);
		Wait(1);
		Assert.Equal((yaw + 90) % 360, camera.eulerAngles.y, 1);
	}

	// The options' sound slider plays its sample at the level it is let go at (DungeonInputDelegate).
	[Fact]
	public void TheSoundSliderPlaysItsSampleAtTheNewLevel()
	{
		TestWorld.Fresh();
		Start(null, 0);
		Press("Fire1");
		Tap("MainMenu/Pause Panel/Options");
		var slider = Gui("MainMenu/Options Panel/Sound Effects/SFX Slider");
		Assert.True(slider.GetComponent<UISlider>().Slide(0.3f));
		Assert.Equal(0.3f, slider.GetComponent<AudioSource>().volume);
	}
}
