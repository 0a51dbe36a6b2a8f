// Stand-in for Prime31's GameCenterBinding (iOS Game Center achievements). No player is signed in to
// Game Center here, so the calls only report what was asked.
using UnityEngine;

public class GameCenterBinding
{
	public static void reportAchievement(string identifier, float percentComplete)
	{
		Engine.Report("gamecenter", "achievement " + identifier + " at " + percentComplete + "% not reported: not signed in");
	}

	public static void showAchievements()
	{
		Engine.Report("gamecenter", "show achievements: not signed in");
	}

	public static void showCompletionBannerForAchievements()
	{
		Engine.Report("gamecenter", "completion banners on");
	}
}
