// Stand-in for Unity's UnityEngine.SceneManagement (no engine here): scenes are built by the builders the host
// registers with Engine.RegisterScene; loads and unloads finish in the Engine's scene step at the end of a frame.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData
	{
		public string name;
		public bool building;
	}

	public struct Scene
	{
		internal readonly SceneData d;
		internal Scene(SceneData d) { this.d = d; }

		public string name => d?.name;
	}

	public static class SceneManager
	{
		public static int sceneCount => Engine.loaded.Count;
		public static Scene GetSceneAt(int index) => new Scene(Engine.loaded[index]);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Engine.builders.ContainsKey(sceneName))
			{
				Console.WriteLine($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			return Engine.Queue(new AsyncOperation { scene = sceneName, single = mode == LoadSceneMode.Single });
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			if (!Engine.loaded.Any(s => s.name == sceneName))
			{
				Console.WriteLine("ArgumentException: Scene to unload is invalid");
				return null;
			}
			return Engine.Queue(new AsyncOperation { scene = sceneName, unload = true });
		}
	}
}
