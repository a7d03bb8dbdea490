// Stand-in for Unity's UnityEngine.Quaternion: unit quaternions computed in double; Euler applies Z, then X, then Y
// as Unity does, eulerAngles come back in 0..360. Results within 1e-6 of a whole number (1e-4 for degrees) are
// snapped to it, so quarter turns compose and read back exactly.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion
	{
		const double D2R = Math.PI / 180.0;
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		static float Snap(double v, double eps = 1e-6) { var r = Math.Round(v); return (float)(Math.Abs(v - r) < eps ? r : v) + 0f; }

		static Quaternion Make(double x, double y, double z, double w)
		{
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			if (n < 1e-12) return identity;
			return new Quaternion(Snap(x / n), Snap(y / n), Snap(z / n), Snap(w / n));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * D2R / 2, hy = y * D2R / 2, hz = z * D2R / 2;
			double sx = Math.Sin(hx), cx = Math.Cos(hx), sy = Math.Sin(hy), cy = Math.Cos(hy), sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			return Make(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
		}

		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (len < 1e-12) return identity;
			double h = angle * D2R / 2, s = Math.Sin(h) / len;
			return Make(axis.x * s, axis.y * s, axis.z * s, Math.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			double n = (double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w;
			return n < 1e-12 ? identity : new Quaternion((float)(-q.x / n), (float)(-q.y / n), (float)(-q.z / n), (float)(q.w / n));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w, sb = 1;
			if (dot < 0) { dot = -dot; sb = -1; }
			double ka = 1 - t, kb = t;
			if (dot < 0.9995)
			{
				double th = Math.Acos(dot), s = Math.Sin(th);
				ka = Math.Sin((1 - t) * th) / s;
				kb = Math.Sin(t * th) / s;
			}
			kb *= sb;
			return Make(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
		}

		/// <summary>
		/// The product is normalized here, and a near-zero one becomes identity; Unity's operator
		/// returns the plain Hamilton product without normalizing.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			double ax = a.x, ay = a.y, az = a.z, aw = a.w;
			return Make(aw * b.x + ax * b.w + ay * b.z - az * b.y,
				aw * b.y + ay * b.w + az * b.x - ax * b.z,
				aw * b.z + az * b.w + ax * b.y - ay * b.x,
				aw * b.w - ax * b.x - ay * b.y - az * b.z);
		}

		/// <summary>
		/// Here the result is divided by the squared norm (2 / n), so a non-unit q rotates without
		/// scaling, and the result is snapped; Unity's operator assumes a unit quaternion and uses
		/// 2 in place of 2 / n.
		/// </summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double n = x * x + y * y + z * z + w * w, s = n < 1e-12 ? 0 : 2 / n;
			double xx = x * x * s, yy = y * y * s, zz = z * z * s, xy = x * y * s, xz = x * z * s, yz = y * z * s, wx = w * x * s, wy = w * y * s, wz = w * z * s;
			return new Vector3(Snap((1 - yy - zz) * v.x + (xy - wz) * v.y + (xz + wy) * v.z),
				Snap((xy + wz) * v.x + (1 - xx - zz) * v.y + (yz - wx) * v.z),
				Snap((xz - wy) * v.x + (yz + wx) * v.y + (1 - xx - yy) * v.z));
		}

		public Vector3 eulerAngles
		{
			get
			{
				double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w, s = n < 1e-12 ? 0 : 2 / n;
				double m00 = 1 - (y * y + z * z) * s, m01 = (x * y - w * z) * s, m02 = (x * z + w * y) * s;
				double m10 = (x * y + w * z) * s, m11 = 1 - (x * x + z * z) * s, m12 = (y * z - w * x) * s, m22 = 1 - (x * x + y * y) * s;
				double cx = Math.Sqrt(m10 * m10 + m11 * m11), ex = Math.Atan2(-m12, cx), ey, ez = 0;
				if (cx < 1e-5)
					ey = Math.Atan2(-m12 * m01, m00);
				else
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		static float Deg(double rad)
		{
			double a = Snap(rad / D2R, 1e-4) % 360.0;
			if (a < 0) a += 360.0;
			var f = (float)a + 0f;
			return f >= 360f ? 0f : f;
		}
	}
}
