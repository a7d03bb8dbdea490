/*
 * Swaps the loaded scenes behind a fade. StartChangeScene and StartTitle start the ChangeScene
 * coroutine unless one is already running. That coroutine fades out, then unloads every scene
 * except the one at index 0 and Common. Next it loads the SceneList's scenes additively in list
 * order while passing progress to the transition screen, and finally fades in. The isChanging flag
 * is the only state shared between the calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelvaBex
{
	/// <summary>
	/// Changes the scenes behind a fade: the first scene and the shared Common scene stay loaded,
	/// the rest are replaced by a SceneList's scenes.
	/// </summary>
	public class SceneSequencer : SingletonMonoBehaviour<SceneSequencer>
	{
		public static readonly string CommonSceneName = "Common";

		[SerializeField]
		SceneList titleScene;

		/// <summary>
		/// While a change runs, further requests are ignored.
		/// </summary>
		bool isChanging = false;

		/// <summary>
		/// "Assets/Scenes/Title.unity" gives "Title".
		/// </summary>
		public static string ToSceneName(string scenePath)
		{
			return Path.GetFileNameWithoutExtension(scenePath);
		}

		public static void LogFormat(string message)
		{
			Debug.Log("[SceneSequencer] " + message);
		}

		/// <summary>
		/// シーンを今のシーンの上に追加で読み込む
		/// </summary>
		public static void AddScene(string sceneName)
		{
			SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		}

		/// <summary>
		/// 追加したシーンを破棄する
		/// </summary>
		public static void RemoveScene(string sceneName)
		{
			SceneManager.UnloadSceneAsync(sceneName);
		}

		public void StartTitle()
		{
			StartChangeScene(titleScene);
		}

		public void StartChangeScene(SceneList sceneList)
		{
			if (isChanging)
			{
				return;
			}
			StartCoroutine(ChangeScene(sceneList));
		}

		IEnumerator ChangeScene(SceneList sceneList)
		{
			isChanging = true;
			var transition = SingletonMonoBehaviour<TransitionScreen>.Instance;

			//フェードアウト
			transition.StartFadeOut();
			yield return new WaitUntil(() => transition.finished);

			// 最初のシーンと共通シーン以外を破棄
			var unloadSceneNames = new List<string>();
			// Starting at 1 keeps the first loaded scene. Names are gathered before any unload,
			// because unloading while walking by index would shift the indexes and sceneCount.
			for (int i = 1; i < SceneManager.sceneCount; i++)
			{
				string sceneName = SceneManager.GetSceneAt(i).name;
				if (sceneName != CommonSceneName)
				{
					unloadSceneNames.Add(sceneName);
				}
			}
			foreach (var sceneName in unloadSceneNames)
			{
				yield return SceneManager.UnloadSceneAsync(sceneName);
			}

			// リストのシーンを順に読み込む
			var scenePaths = sceneList.ScenePaths;
			var sceneLoadTracker = new SceneLoadTracker();
			for (int i = 0; i < scenePaths.Count; i++)
			{
				string sceneName = ToSceneName(scenePaths[i]);
				sceneLoadTracker.StartLoad(sceneName);
				AsyncOperation loadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
				// A null operation skips the wait, so the loop moves on to the next scene.
				while (loadAsync != null && !loadAsync.isDone)
				{
					// Each scene takes an equal share of the bar: with 3 scenes, the second one at
					// 0.5 progress reports (1 + 0.5) / 3 = 0.5.
					transition.UpdateProgress((i + loadAsync.progress) / scenePaths.Count);
					yield return null;
				}
				sceneLoadTracker.StopLoad();
				LogFormat(sceneLoadTracker.GetLog());
			}
			// The loop stops once the last load is done, so it never reports the last load
			// finishing; this sets the bar to full.
			transition.UpdateProgress(1f);

			//フェードイン
			transition.StartFadeIn();
			yield return new WaitUntil(() => transition.finished);
			isChanging = false;
		}
	}
}
