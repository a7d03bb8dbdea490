using System;
using System.IO;
using TelvaBex.Host;

namespace TelvaBex.Tests
{
	/// <summary>
	/// Starts the game as the host does and runs host commands, returning what they printed.
	/// </summary>
	public static class Play
	{
		public static string DataDir { get; private set; }

		/// <summary>
		/// A fresh start in a new, empty data folder.
		/// </summary>
		public static void Start(bool debug = true)
		{
			DataDir = Path.Combine(Path.GetTempPath(), "katakoto-" + Guid.NewGuid().ToString("N"));
			Restart(debug);
		}

		/// <summary>
		/// A new start that keeps the data folder (and so the save data) of the last one.
		/// </summary>
		public static void Restart(bool debug = true)
		{
			Capture(() => HostGame.Start(debug, DataDir));
		}

		public static string Run(params string[] cmds)
		{
			return Capture(() => HostGame.Run(cmds));
		}

		/// <summary>
		/// The start program itself, reading its commands from input, in the data folder of the last start.
		/// </summary>
		public static string Main(string input)
		{
			Console.SetIn(new StringReader(input));
			return Capture(() => Program.Main(new[] { "--data", DataDir }));
		}

		static string Capture(Action action)
		{
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try { action(); }
			finally { Console.SetOut(console); }
			return output.ToString();
		}
	}
}
