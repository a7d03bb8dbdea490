// Stand-in for Unity's UnityEngine.Time (no engine here): a fixed 1/60 s frame; deltaTime is scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double t, ut;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)t;
		public static float unscaledTime => (float)ut;
		public static float realtimeSinceStartup => (float)ut;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;

		internal static void Step()
		{
			frameCount++;
			unscaledDeltaTime = 1f / 60;
			deltaTime = unscaledDeltaTime * timeScale;
			t += deltaTime;
			ut += unscaledDeltaTime;
		}

		internal static void Reset()
		{
			t = ut = 0;
			deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}
}
