/*
 * Times scene loads and tracks each scene's load progress. A load is expected to call StartLoad,
 * BeforeActivation, AfterActivation and StopLoad in that order. StartLoad sets the current scene
 * and clears both log buffers. The activation pair measures the milliseconds and frames between
 * its two calls. StopLoad writes the log line and records the total time. Progress values are kept
 * per scene and averaged by GetTotalProgress.
 */
using System.Collections.Generic;
using System.Text;
using Debug = UnityEngine.Debug;

namespace TelvaBex
{
	public class SceneLoadTracker
	{
		int beforeActivationFrame = 0;
		string currentSceneName = string.Empty;
		System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
		System.Diagnostics.Stopwatch stopwatchActivation = new System.Diagnostics.Stopwatch();
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilderActivation = new StringBuilder();
		Dictionary<string, long> loadTimes = new Dictionary<string, long>();
		Dictionary<string, float> progresses = new Dictionary<string, float>();

		/// <summary>
		/// シーン読込　開始
		/// </summary>
		public void StartLoad(string sceneName)
		{
			currentSceneName = sceneName;
			stringBuilder.Length = 0;
			stringBuilderActivation.Length = 0;
			stopwatch.Reset();
			stopwatch.Start();
		}
		/// <summary>
		/// シーン読込　アクティベーション前
		/// </summary>
		public void BeforeActivation()
		{
			beforeActivationFrame = UnityEngine.Time.frameCount;
			stopwatchActivation.Reset();
			stopwatchActivation.Start();
		}
		/// <summary>
		/// シーン読込　アクティベーション後
		/// </summary>
		public void AfterActivation()
		{
			stopwatchActivation.Stop();
			// Example: a frameCount of 100 at BeforeActivation and 103 here gives 3 frames.
			int passed = UnityEngine.Time.frameCount - beforeActivationFrame;
			stringBuilderActivation.AppendFormat("(BeforeActivation: {0} ms, {1} frame)", stopwatchActivation.ElapsedMilliseconds, passed);
		}
		/// <summary>
		/// シーン読込　終了
		/// </summary>
		public void StopLoad()
		{
			stopwatch.Stop();
			// If the activation pair was not called since StartLoad, the parenthesized part is
			// empty. Calling StopLoad twice appends a second line, because only StartLoad clears
			// the buffer.
			stringBuilder.AppendFormat("LoadScene: '{0}', {1} ms {2}", currentSceneName, stopwatch.ElapsedMilliseconds, stringBuilderActivation.ToString());
			UpdateLoadTime(currentSceneName, stopwatch.ElapsedMilliseconds);
		}
		/// <summary>
		/// 直近のシーン読込のログを返す
		/// </summary>
		public string GetLog()
		{
			return stringBuilder.ToString();
		}
		/// <summary>
		/// 各シーンの読み込み時間を記録する
		/// </summary>
		public void UpdateLoadTime(string sceneName, long time)
		{
			if (!loadTimes.ContainsKey(sceneName)) {
				loadTimes.Add(sceneName, 0);
			}
			// A later load of the same scene overwrites the earlier time.
			loadTimes[sceneName] = time;
		}
		/// <summary>
		/// 各シーンの読込時間が記録されていれば、記録した時間の記録されていなければ -1 を返す
		/// </summary>
		public long GetLoadTime(string sceneName)
		{
			return loadTimes.ContainsKey(sceneName) ? loadTimes[sceneName] : -1;
		}
		/// <summary>
		/// 各シーンの読込時間の記録をクリアする
		/// </summary>
		public void ClearLoadTimes()
		{
			loadTimes.Clear();
		}
		/// <summary>
		/// 各シーンの読込進捗度を 0 でマップに登録する
		/// </summary>
		public void InitProgress(string sceneName)
		{
			if (!progresses.ContainsKey(sceneName)) {
				progresses.Add(sceneName, 0f);
			}
		}
		/// <summary>
		/// 各シーンの読込進捗度を記録する
		/// </summary>
		public void UpdateProgress(float progress)
		{
			// Progress is filed under the scene passed to the last StartLoad.
			if (!progresses.ContainsKey(currentSceneName)) {
				progresses.Add(currentSceneName, 0f);
			}
			progresses[currentSceneName] = progress;
		}
		/// <summary>
		/// 各シーンの読込進捗度が記録されていれば、記録した進捗度を、記録されていなければ 0 を返す
		/// </summary>
		public float GetProgress(string sceneName)
		{
			return progresses.ContainsKey(sceneName) ? progresses[sceneName] : 0f;
		}
		/// <summary>
		/// 全シーンの読込進捗度の平均を返す
		/// </summary>
		public float GetTotalProgress()
		{
			// Scenes registered by InitProgress count as 0 until they are updated. For example,
			// values of 1.0 and 0.5 average to 0.75, and one extra 0 entry lowers the result to
			// 0.5.
			if (progresses.Count == 0) {
				return 0f;
			} else {
				float sum = 0f;
				foreach (float progress in progresses.Values) {
					sum += progress;
				}
				return sum / progresses.Count;
			}
		}
		/// <summary>
		/// GetProgress で得られる結果をリセットするメソッド
		/// </summary>
		public void ClearProgresses()
		{
			progresses.Clear();
		}
	}
}
