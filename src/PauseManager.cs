/*
 * Counts nested pause requests, so the Pause that finds the count at zero adds a zero time scale
 * and the last UnPause, or a forced one, removes it; IsPause and PauseCheck read the count.
 */
using UnityEngine;

namespace TelvaBex {
	public class PauseManager : SingletonMonoBehaviour<PauseManager> {
		private int pauseCount = 0;

		/// <summary>
		/// 変数類の初期化
		/// </summary>
		public void SetupParam() {
			pauseCount = 0;
		}

		/// <summary>
		/// ポーズを行う
		/// </summary>
		public void Pause() {
			if (pauseCount == 0) {
				TimeScaleManager.Instance.AddTimeScale(0.0f);
			}
			++pauseCount;
		}

		/// <summary>
		/// ポーズ解除
		/// </summary>
		public void UnPause(bool isForce = false) {
			if (pauseCount == 0) {
				return;
			}
			--pauseCount;
			// With isForce, one call clears every nesting level, e.g. a count of 3 drops straight
			// to 0.
			if (isForce || pauseCount <= 0) {
				TimeScaleManager.Instance.RemoveTimeScale(0.0f);
				pauseCount = 0;
			}
		}

		/// <summary>
		/// ポーズ中か確認
		/// </summary>
		public bool IsPause() {
			return (pauseCount > 0);
		}

		/// <summary>
		/// 多重ポーズ時の第2処理コール処理
		/// </summary>
		public bool PauseCheck() {
			if (pauseCount > 1) {
				return true;
			}
			return false;
		}
	}
}
