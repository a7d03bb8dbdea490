// Stand-in for Unity's UnityEngine.Time (no engine here): a fixed 1/60 s frame; deltaTime is scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double seconds, unscaledSeconds;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)seconds;
		public static float unscaledTime => (float)unscaledSeconds;
		public static float realtimeSinceStartup => (float)unscaledSeconds;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;

		internal static void Step()
		{
			frameCount++;
			// Every frame here lasts exactly 1/60 s; Unity measures the real time that has
			// elapsed.
			unscaledDeltaTime = 1f / 60;
			deltaTime = unscaledDeltaTime * timeScale;
			seconds += deltaTime;
			unscaledSeconds += unscaledDeltaTime;
		}

		internal static void Reset()
		{
			seconds = unscaledSeconds = 0;
			deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}
}
