// Stand-in for the Adfurikun ad service (TelvaBex.AdfurikunUtility): prints the ad, stays busy (IsOnProc)
// for about a second of unscaled frames, and reports a rewarded ad as Finished.
using System;
using System.Collections;
using UnityEngine;

namespace TelvaBex
{
	public class AdfurikunUtility : MonoBehaviour
	{
		public enum AdResult
		{
			Finished,
		}

		public delegate void AdCallback(AdResult result);

		const int BusyFrames = 60;

		public bool IsOnProc { get; private set; }

		public bool IsEnableInterstitial { get; set; } = true;

		public IEnumerator PlayInterstitialProc() => Show("interstitial", IsEnableInterstitial, null);

		public IEnumerator PlayRewardProc(AdCallback callback) => Show("reward", true, callback);

		IEnumerator Show(string kind, bool enabled, AdCallback callback)
		{
			if (!enabled) yield break;
			IsOnProc = true;
			Console.WriteLine("Ad: " + kind);
			for (int i = 0; i < BusyFrames; i++) yield return null;
			IsOnProc = false;
			callback?.Invoke(AdResult.Finished);
		}
	}
}
