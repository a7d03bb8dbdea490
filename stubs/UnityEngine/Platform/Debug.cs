// Stand-in for Unity's UnityEngine.Debug and its unityLogger (a Logger): Log goes to the console while
// unityLogger.logEnabled is on; isDebugBuild is set by the host (development or release build).
using System;

namespace UnityEngine
{
	public sealed class Logger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger();
		public static bool isDebugBuild { get; internal set; }

		public static void Log(object message)
		{
			if (unityLogger.logEnabled)
				Console.WriteLine(message ?? "Null");
		}
	}
}
