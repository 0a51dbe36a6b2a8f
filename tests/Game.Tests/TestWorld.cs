using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty world with its own data folder (PlayerPrefs and save files).
static class TestWorld
{
	public static void Fresh()
	{
		Engine.Reset();
		Engine.Quiet = true;
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
	}
}
