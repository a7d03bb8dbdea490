using UnityEngine;

namespace TelvaBex
{
	/// <summary>
	/// 経過時間の計測（タイムスケールの影響を受けない）
	/// </summary>
	public class ElapsedTimeManager : SingletonMonoBehaviour<ElapsedTimeManager>
	{
		float startTime = 0f;

		public void ResetStartTime()
		{
			startTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Real seconds since the last reset, or since the start when never reset.
		/// </summary>
		public float GetTime()
		{
			return Time.realtimeSinceStartup - startTime;
		}
	}
}
