// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, Screen, Input, KeyCode,
// UnityEngine.Rendering.SplashScreen and ScreenCapture: a Linux desktop player with no window or devices; the host
// sets the data folder, the screen size and the key pressed this frame; a screenshot is a blank 1x1 PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static int targetFrameRate { set { } } // frames are a fixed 1/60 s
		public static string persistentDataPath { get; internal set; }

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static float dpi => 96f;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum KeyCode { None, C }

	public static class Input
	{
		internal static KeyCode pressedKey;

		public static bool multiTouchEnabled { set { } }

		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == pressedKey;
	}

	public static class ScreenCapture
	{
		// A relative name lands under persistentDataPath, as on a phone; written after the frame, as Unity does.
		public static void CaptureScreenshot(string filename)
		{
			var path = Path.Combine(Application.persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(new byte[] { 0, 0 }, 0, 2); // filter byte, one black grey pixel
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 0, 0, 0, 0 });
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			Engine.endOfFrame.Add(() => File.WriteAllBytes(path, png.ToArray()));
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (var b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(s, (uint)data.Length);
			s.Write(body);
			BigEndian(s, ~crc);
		}

		static void BigEndian(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
	}
}

namespace UnityEngine.Rendering
{
	public static class SplashScreen
	{
		public static bool isFinished => true;
	}
}
