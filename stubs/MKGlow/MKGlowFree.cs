// Stand-in for MK Glow Free's post effect (MK.Glow.MKGlowFree): it keeps its two values and draws nothing.
using UnityEngine;

namespace MK.Glow
{
	public class MKGlowFree : MonoBehaviour
	{
		public float GlowIntensityInner;
		public float BlurSpreadInner;
	}
}
