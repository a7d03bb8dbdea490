/*
 * Applies the Inspector-set frame rate to Application.targetFrameRate once at Start, then removes
 * only this component.
 */
using UnityEngine;

namespace TelvaBex
{
	public class SetTargetFrameRate : MonoBehaviour
	{
		[SerializeField]
		int frameRate = 60;

		// =========================================================
		// MonoBehaviour methods
		// =========================================================
		void Start()
		{
			Application.targetFrameRate = frameRate;
			Destroy(this);
		}
	}
}
