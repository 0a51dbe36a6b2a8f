using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty world with its own data folder (PlayerPrefs and save files) and the same dice.
static class TestWorld
{
	// What the game showed since the world was made: "kind text" (Engine.Report's lines).
	public static readonly List<string> Reports = new List<string>();

	static TestWorld()
	{
		Engine.Reported += (kind, text) => Reports.Add(kind + " " + text);
	}

	public static void Fresh()
	{
		Reports.Clear();
		Engine.Reset();
		Engine.Quiet = true;
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
		Random.seed = 7;	// the same dice every run
	}

	// Lets the game run for a while, as a player waits.
	public static void Wait(float seconds)
	{
		float until = Time.time + seconds;
		while (Time.time < until)
			Engine.Step();
	}

	// A press and release of an input button (e.g. Fire1), a frame each.
	public static void Press(string button)
	{
		Input.SetButton(button, true);
		Engine.Step();
		Input.SetButton(button, false);
		Engine.Step();
	}
}
