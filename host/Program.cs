using System;

namespace TelvaBex.Host
{
	// The start: plays Unity's part. Boots the game, then reads one command a line from standard input.
	public static class Program
	{
		public static int Main(string[] args)
		{
			bool release = false;
			string data = "data";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--release") release = true;
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			}
			HostGame.Start(!release, data);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				HostGame.Run(line);
			}
			// 電話でアプリを離れるときと同じく、終える前に一時停止してセーブする
			HostGame.Run("pause on");
			return 0;
		}
	}
}
