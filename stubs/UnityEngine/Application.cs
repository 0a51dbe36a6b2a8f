// Stand-in for Unity's Application, Screen, SystemInfo, QualitySettings, RuntimePlatform and ScreenOrientation.
using System;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static int loadedLevelValue;

		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static int loadedLevel { get { return loadedLevelValue; } }

		public static string loadedLevelName
		{
			get { return loadedLevelValue >= 0 && loadedLevelValue < Engine.SceneNames.Length ? Engine.SceneNames[loadedLevelValue] : ""; }
		}

		public static int levelCount { get { return Engine.SceneNames.Length; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Here this is the Engine's data folder; Unity gives a per-company, per-product folder
		/// chosen by the platform.
		/// </summary>
		public static string persistentDataPath { get { return Engine.DataPath; } }

		// takes effect at the end of the current frame (Engine.Step)
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= levelCount)
			{
				Engine.Report("error", "Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			int index = Array.IndexOf(Engine.SceneNames, name);
			if (index < 0)
			{
				Engine.Report("error", "Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadLevel(index);
		}

		public static bool CanStreamedLevelBeLoaded(int levelIndex)
		{
			return levelIndex >= 0 && levelIndex < levelCount;
		}

		public static void OpenURL(string url)
		{
			Engine.Report("url", url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.Report("quit", "");
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Screen size is fixed at 1280 by 720 in this stub; Unity reports the real screen or
		/// window size.
		/// </summary>
		static int w = 1280, h = 720;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get { return Engine.DeviceModel; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "x86_64"; } }
		public static int systemMemorySize { get { return 8192; } }
	}

	public sealed class QualitySettings
	{
		static int level = 3;

		/// <summary>
		/// Only the index is stored; Unity also switches the rendering settings to that quality
		/// level.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = index;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		BB10Player = 22
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}
}
