using System.Collections.Generic;
using UnityEngine;

namespace TelvaBex
{
	/// <summary>
	/// Time.timeScale is the product of every scale added and not yet removed, 1 when there is none.
	/// </summary>
	public class TimeScaleManager : SingletonMonoBehaviour<TimeScaleManager>
	{
		List<float> timeScales = new List<float>();

		public void AddTimeScale(float timeScale)
		{
			timeScales.Add(timeScale);
			ApplyTimeScale();
		}

		/// <summary>
		/// Removes one entry of that value, so nested adds of the same scale need as many removes.
		/// </summary>
		public void RemoveTimeScale(float timeScale)
		{
			timeScales.Remove(timeScale);
			ApplyTimeScale();
		}

		void ApplyTimeScale()
		{
			float scale = 1f;
			foreach (var timeScale in timeScales)
			{
				scale *= timeScale;
			}
			Time.timeScale = scale;
		}
	}
}
