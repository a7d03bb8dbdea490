using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using TouchScript;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	// Starts the game and carries out the host's commands; the tests drive the same calls.
	public static class HostGame
	{
		static readonly Vector2 Centre = new Vector2(450, 800);

		// A fresh start: every object, scene and setting of an earlier start is dropped.
		public static void Start(bool debugBuild, string dataPath)
		{
			Engine.Reset();
			Scenes.Register();
			Directory.CreateDirectory(dataPath);
			Engine.Boot("Boot", debugBuild, Path.GetFullPath(dataPath));
			Engine.Frame();
		}

		public static void Run(params string[] commands)
		{
			foreach (var command in commands)
			{
				Console.WriteLine("> " + command);
				var words = command.Trim().Split(' ', 2);
				string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
				switch (words[0])
				{
					case "": break;
					case "frames" when int.TryParse(arg, out int frames): Engine.Frames(frames); break;
					case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): Engine.Frames((int)Math.Round(seconds * 60f)); break;
					case "gui": Engine.PressGui(arg); Engine.Frame(); break;
					case "click": Click(arg); break;
					case "toggle": Toggle(arg); break;
					case "slider": Slide(arg); break;
					case "swipe": Swipe(arg); break;
					case "flick": Flick(arg); break;
					case "key" when Enum.TryParse(arg, true, out KeyCode key): Engine.PressKey(key); Engine.Frame(); break;
					case "pause": Engine.ApplicationPause(arg == "on"); Engine.Frame(); break;
					case "dump": Dump(); break;
					case "frames": case "wait": case "key": Console.WriteLine("bad argument: " + command); break;
					default: Console.WriteLine("unknown command: " + command); break;
				}
			}
		}

		// The Nth (from 1) active object named name that holds a T, in creation order.
		static T Find<T>(string name, int n) where T : Behaviour
		{
			return UnityEngine.Object.FindObjectsOfType<T>()
				.Where(c => c.gameObject.name == name && c.isActiveAndEnabled)
				.Skip(n - 1).FirstOrDefault();
		}

		static (string name, string rest) NameAndRest(string arg)
		{
			int space = arg.LastIndexOf(' ');
			return space < 0 ? (arg, "") : (arg.Substring(0, space), arg.Substring(space + 1));
		}

		// NAME [N]
		static (string, int) NameAndN(string arg)
		{
			var (name, rest) = NameAndRest(arg);
			return int.TryParse(rest, out int n) ? (name, n) : (arg, 1);
		}

		static void Click(string arg)
		{
			var (name, n) = NameAndN(arg);
			var button = UnityEngine.Object.FindObjectsOfType<Button>()
				.Where(b => b.gameObject.name == name && b.isActiveAndEnabled && b.IsInteractable())
				.Skip(n - 1).FirstOrDefault();
			if (button == null) Console.WriteLine("no button: " + arg);
			else button.onClick.Invoke();
			Engine.Frame();
		}

		static void Toggle(string arg)
		{
			var (name, n) = NameAndN(arg);
			var toggle = Find<Toggle>(name, n);
			if (toggle == null || !toggle.IsInteractable()) Console.WriteLine("no toggle: " + arg);
			else toggle.isOn = !toggle.isOn;
			Engine.Frame();
		}

		static void Slide(string arg)
		{
			var (name, value) = NameAndRest(arg);
			var slider = Find<Slider>(name, 1);
			if (slider == null) Console.WriteLine("no slider: " + name);
			else if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number)) Console.WriteLine("bad argument: slider " + arg);
			else slider.value = number;
			Engine.Frame();
		}

		// The game's grid lies at 45°: right is up-right on the screen, up is up-left, left is
		// down-left and down is down-right.
		static void Swipe(string direction)
		{
			float angle = direction switch { "right" => 45f, "up" => 135f, "left" => 225f, _ => 315f } * MathF.PI / 180f;
			Drag(new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * 200f);
		}

		static void Flick(string direction)
		{
			Drag(new Vector2(direction == "right" ? 300f : -300f, 0f));
		}

		// A finger pressed, moved and released over three frames.
		static void Drag(Vector2 move)
		{
			TouchManager.Instance.PressPointer(Centre);
			Engine.Frame();
			TouchManager.Instance.MovePointer(Centre + move);
			Engine.Frame();
			TouchManager.Instance.ReleasePointer();
			Engine.Frame();
		}

		public static void Dump()
		{
			Console.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes.Select(s => s.name)));
			foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled))
				Console.WriteLine(text.gameObject.name + ": " + text.text);
			foreach (var text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.isActiveAndEnabled))
				Console.WriteLine(text.gameObject.name + ": " + text.text);
			foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled))
				Console.WriteLine("[button] " + button.gameObject.name + (button.IsInteractable() ? "" : " (locked)"));
			foreach (var label in Engine.GuiLabels) Console.WriteLine("[gui label] " + label);
			foreach (var label in Engine.GuiButtons) Console.WriteLine("[gui button] " + label);
		}
	}
}
