// Stand-in for Unity's Time and Debug: a fixed 1/30 s frame clock scaled by timeScale, and log lines printed through Engine.Report.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float FrameSeconds = 1f / 30f;
		internal static double timeD, realD;
		static float delta;
		static int frames;

		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get { return delta; } }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)realD; } }
		public static int frameCount { get { return frames; } }

		internal static void Advance()
		{
			frames++;
			// deltaTime here is always 1/30 s times timeScale, rather than the measured frame time
			// that Unity uses.
			delta = FrameSeconds * timeScale;
			timeD += delta;
			realD += FrameSeconds;
		}

		internal static void ResetClock()
		{
			timeD = realD = 0;
			delta = 0;
			frames = 0;
			timeScale = 1f;
		}
	}

	public sealed class Debug
	{
		public static void Log(object message)
		{
			Engine.Report("log", Text(message));
		}

		public static void LogWarning(object message)
		{
			Engine.Report("warn", Text(message));
		}

		public static void LogError(object message)
		{
			Engine.Report("error", Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}
	}
}
