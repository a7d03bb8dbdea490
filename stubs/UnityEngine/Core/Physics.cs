// Stand-in for Unity's physics queries (no engine here): Physics.Raycast against the active BoxColliders, each a
// box of its size centred on its transform, in the transform's space; the nearest hit wins.
using System;
using System.Linq;

namespace UnityEngine
{
	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		internal BoxCollider collider;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default;
			var dir = direction.normalized;
			float best = maxDistance;
			foreach (var b in Engine.comps.OfType<BoxCollider>().Where(b => !b.gone && b.go.Live))
			{
				var t = b.transform;
				// The ray in the box's space: the same parameter s gives the same point, so s stays a world distance.
				var o = t.ToLocal(origin);
				var d = t.ToLocal(origin + dir) - o;
				float near = 0, far = best;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float h = Axis(b.size, i) / 2, oi = Axis(o, i), di = Axis(d, i);
					if (MathF.Abs(di) < 1e-9f) miss = oi < -h || oi > h;
					else
					{
						float s1 = (-h - oi) / di, s2 = (h - oi) / di;
						near = MathF.Max(near, MathF.Min(s1, s2));
						far = MathF.Min(far, MathF.Max(s1, s2));
						miss = near > far;
					}
				}
				if (miss || near <= 0) continue;
				best = near;
				hitInfo = new RaycastHit { collider = b };
			}
			return hitInfo.collider != null;
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
	}
}
