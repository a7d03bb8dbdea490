// Stand-in for Unity's UnityEngine.Transform and RectTransform (no engine here): a parent/child hierarchy whose
// world pose comes from the local poses up the parent chain (position, rotation with quaternions, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		Transform par;
		internal List<Transform> kids = new List<Transform>();

		internal Transform Root => par == null ? this : par.Root;
		public Transform parent => par;
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
		/// <summary>
		/// Read-only in this stub; Unity's eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;

		public Vector3 position
		{
			get => par == null ? m_LocalPosition : par.ToWorld(m_LocalPosition);
			set => m_LocalPosition = par == null ? value : par.ToLocal(value);
		}

		public Quaternion rotation
		{
			get => par == null ? m_LocalRotation : par.rotation * m_LocalRotation;
			set => m_LocalRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}

		/// <summary>
		/// Multiplies the scales along the parent chain axis by axis and ignores rotations; Unity's
		/// lossyScale takes parent rotations into account.
		/// </summary>
		Vector3 LossyScale => par == null ? m_LocalScale : Vector3.Scale(par.LossyScale, m_LocalScale);

		Vector3 ToWorld(Vector3 p)
		{
			var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return par == null ? v : par.ToWorld(v);
		}

		internal Vector3 ToLocal(Vector3 p)
		{
			var v = Quaternion.Inverse(m_LocalRotation) * ((par == null ? p : par.ToLocal(p)) - m_LocalPosition);
			return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/')) if ((t = t.kids.Find(k => k.name == part)) == null) break;
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			bool was = go.Live;
			Vector3 wp = position, ws = LossyScale;
			var wr = rotation;
			if (par != null)
			{
				var sceneData = Root.gameObject.sceneData;
				par.kids.Remove(this);
				par = null;
				go.sceneData = sceneData;
			}
			if (p != null)
			{
				go.sceneData = null;
				Attach(p);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				var s = par == null ? Vector3.one : par.LossyScale;
				m_LocalScale = new Vector3(ws.x / s.x, ws.y / s.y, ws.z / s.z);
			}
			Engine.Changed(go, was);
		}

		internal void Attach(Transform p)
		{
			par = p;
			p.kids.Add(this);
		}

		internal void Detach() => par?.kids.Remove(this);

		// A RectTransform taking this Transform's place in the hierarchy.
		internal void Take(Transform t)
		{
			m_LocalPosition = t.m_LocalPosition;
			m_LocalRotation = t.m_LocalRotation;
			m_LocalScale = t.m_LocalScale;
			par = t.par;
			kids = t.kids;
			if (par != null) par.kids[par.kids.IndexOf(t)] = this;
			foreach (var k in kids) k.par = this;
			t.gone = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
	}
}
