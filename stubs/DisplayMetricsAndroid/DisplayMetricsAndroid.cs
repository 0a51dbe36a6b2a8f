// Stand-in for the community DisplayMetricsAndroid script (Android DisplayMetrics): the screen's
// size in pixels from Screen, at Android's baseline density (160 dpi, density 1).
using UnityEngine;

public class DisplayMetricsAndroid
{
	public static float Density { get { return 1f; } }
	public static int DensityDPI { get { return 160; } }
	public static int HeightPixels { get { return Screen.height; } }
	public static int WidthPixels { get { return Screen.width; } }
	public static float XDPI { get { return 160f; } }
	public static float YDPI { get { return 160f; } }
}
