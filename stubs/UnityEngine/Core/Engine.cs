// Stand-in for the Unity engine's player loop (no engine here): the host's entry. It holds the live objects,
// scenes and coroutines, sends the lifecycle messages (found by reflection) and runs a frame in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal static readonly List<SceneData> loaded = new List<SceneData>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad" };
		static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
		internal static readonly List<Action> endOfFrame = new List<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> msgs = new Dictionary<(Type, string), MethodInfo>();
		static SceneData active, building;

		internal static SceneData Target => building ?? active;
		public static IEnumerable<Scene> LoadedScenes => loaded.Select(s => new Scene(s));
		public static IReadOnlyList<string> GuiLabels => IMGUIState.Labels;
		public static IReadOnlyList<string> GuiButtons => IMGUIState.Buttons;

		public static void RegisterScene(string name, Action build) => builders[name] = build;
		public static void RegisterResource(string path, Object asset) => Resources.table[path] = asset;
		public static void PressKey(KeyCode k) => Input.pressedKey = k;
		public static void PressGui(string label) => IMGUIState.Pressed = label;

		public static void Boot(string firstScene, bool debugBuild, string dataPath)
		{
			Debug.isDebugBuild = debugBuild;
			Application.persistentDataPath = dataPath;
			Screen.SetResolution(900, 1600, true);
			Load(firstScene, true);
		}

		public static void Reset()
		{
			for (int i = 0; i < 5 && objects.Count > 0; i++)
			{
				foreach (var g in Roots(null, true).ToArray()) DestroyNow(g);
				objects.RemoveAll(g => g.gone);
			}
			objects.Clear();
			comps.Clear();
			doomed.Clear();
			running.Clear();
			loaded.Clear();
			builders.Clear();
			ops.Clear();
			endOfFrame.Clear();
			active = building = null;
			IMGUIState.Pressed = null;
			IMGUIState.BeginFrame();
			Input.pressedKey = KeyCode.None;
			Time.Reset();
			Resources.table.Clear();
			PlayerPrefs.ResetCache();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame()
		{
			Time.Step();
			for (bool any = true; any;)
			{
				any = false;
				foreach (var c in comps.ToArray())
					if (!c.started && c.on && !c.gone)
					{
						c.started = any = true;
						Send(c, "Start");
					}
			}
			// This stub never sends FixedUpdate. Unity calls it before Update on a fixed timestep,
			// zero or more times a frame.
			Each("Update");
			foreach (var c in running.ToArray()) if (!c.done && !c.owner.gone && c.Ready) c.Run();
			running.RemoveAll(c => c.done || c.owner.gone);
			Each("LateUpdate");
			IMGUIState.BeginFrame();
			// This stub sends OnGUI once a frame. Unity sends it several times a frame, once for
			// each GUI event such as layout and repaint.
			foreach (var c in comps.ToArray()) if (c.on && !c.gone) Send(c, "OnGUI");
			IMGUIState.Pressed = null;
			// A queued load or unload finishes at the end of the frame that queued it. Unity's
			// async loads can take a varying number of frames.
			while (ops.Count > 0)
			{
				var op = ops[0];
				ops.RemoveAt(0);
				if (op.unload) Unload(loaded.FirstOrDefault(s => s.name == op.scene));
				else Load(op.scene, op.single);
				op.isDone = true;
			}
			// Destroyed objects are removed only after OnGUI here, so an object destroyed in
			// Update still gets OnGUI that frame. Unity destroys before rendering, which comes
			// before OnGUI.
			while (doomed.Count > 0)
			{
				var l = doomed.ToArray();
				doomed.Clear();
				foreach (var o in l) DestroyNow(o);
			}
			objects.RemoveAll(g => g.gone);
			comps.RemoveAll(c => c.gone);
			var after = endOfFrame.ToArray();
			endOfFrame.Clear();
			foreach (var a in after) a();
			Input.pressedKey = KeyCode.None;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (var c in comps.ToArray()) if (c.on && !c.gone) Send(c, "OnApplicationPause", paused);
		}

		static void Each(string msg)
		{
			foreach (var c in comps.ToArray()) if (c.started && c.on && !c.gone) Send(c, msg);
		}

		internal static AsyncOperation Queue(AsyncOperation op)
		{
			ops.Add(op);
			return op;
		}

		internal static IEnumerable<GameObject> Roots(SceneData d, bool all = false)
			=> objects.Where(g => !g.gone && g.transform.parent == null && (all || g.sceneData == d));

		internal static IEnumerable<Object> Found(Type t) => comps.Where(c => !c.gone && t.IsInstanceOfType(c) && c.go.activeInHierarchy);

		// Builds a scene: its builder's objects sleep until it returns, then the active ones wake.
		static void Load(string name, bool single)
		{
			if (single) foreach (var s in loaded.ToArray()) Unload(s);
			var d = new SceneData { name = name, building = true };
			loaded.Add(d);
			if (active == null || single) active = d;
			var prev = building;
			building = d;
			try { builders[name](); }
			catch (Exception x) { Report(x); }
			finally
			{
				building = prev;
				d.building = false;
			}
			foreach (var g in Roots(d).ToArray()) if (g.Live) Activate(g);
		}

		static void Unload(SceneData d)
		{
			if (d == null) return;
			foreach (var g in Roots(d).ToArray()) DestroyNow(g);
			loaded.Remove(d);
			if (active == d) active = loaded.FirstOrDefault();
		}

		internal static void Changed(GameObject g, bool was)
		{
			bool now = g.Live;
			if (now && !was) Activate(g);
			else if (was && !now) Deactivate(g);
		}

		static void Activate(GameObject g)
		{
			foreach (var c in g.comps.ToArray())
			{
				if (!g.Live) return;
				if (!c.gone && !(c is Transform)) Wake(c);
			}
			foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.Live) Activate(k.gameObject);
		}

		static void Deactivate(GameObject g)
		{
			foreach (var c in g.comps.ToArray())
				if (c.on)
				{
					c.on = false;
					Send(c, "OnDisable");
				}
			foreach (var r in running) if (r.owner.go == g) r.done = true;
			foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.act) Deactivate(k.gameObject);
		}

		internal static void Wake(Component c)
		{
			if (!c.awake)
			{
				c.awake = true;
				Send(c, "Awake");
			}
			if (!c.on && !c.gone && c.Enabled && c.go.Live)
			{
				c.on = true;
				Send(c, "OnEnable");
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.gone) return;
			if (o is GameObject g)
			{
				if (g.Live) Deactivate(g);
				Kill(g);
				g.transform.Detach();
			}
			else if (o is Component c)
			{
				// Destroying a Transform does nothing here and prints no message; Unity logs an
				// error.
				if (c is Transform) return;
				if (c.on)
				{
					c.on = false;
					Send(c, "OnDisable");
				}
				foreach (var r in running) if (r.owner == c) r.done = true;
				if (c.awake) Send(c, "OnDestroy");
				c.gone = true;
				c.go.comps.Remove(c);
			}
			else o.gone = true;
		}

		static void Kill(GameObject g)
		{
			foreach (var c in g.comps.ToArray())
			{
				if (c.awake) Send(c, "OnDestroy");
				c.gone = true;
			}
			foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject);
			g.gone = true;
		}

		internal static void Send(Component c, string msg, object arg = null)
		{
			var t = c.GetType();
			if (!msgs.TryGetValue((t, msg), out var m))
			{
				var ps = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
				for (var b = t; m == null && b != typeof(Component); b = b.BaseType)
					m = b.GetMethod(msg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, ps, null);
				msgs[(t, msg)] = m;
			}
			if (m == null) return;
			try
			{
				if (m.Invoke(c, arg == null ? null : new[] { arg }) is IEnumerator e && c is MonoBehaviour b) b.StartCoroutine(e);
			}
			catch (TargetInvocationException x) { Report(x.InnerException); }
		}

		// Prints a script's exception as Unity's console shows it (message and the first stack line); the frame goes on.
		internal static void Report(Exception x)
		{
			var line = x.StackTrace?.Split('\n')[0].Trim();
			Console.WriteLine($"{x.GetType().Name}: {x.Message}" + (line == null ? "" : "\n" + line));
		}
	}
}
