// Stand-in for Unity's UnityEngine.Transform and RectTransform (no engine here): a parent/child hierarchy whose
// world pose comes from the local poses up the parent chain (position, rotation with quaternions, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 lp;
		[SerializeField] Quaternion lr = Quaternion.identity;
		[SerializeField] Vector3 ls = Vector3.one;
		Transform par;
		internal List<Transform> kids = new List<Transform>();

		internal Transform Root => par == null ? this : par.Root;
		public Transform parent => par;
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 eulerAngles => rotation.eulerAngles;

		public Vector3 position
		{
			get => par == null ? lp : par.ToWorld(lp);
			set => lp = par == null ? value : par.ToLocal(value);
		}

		public Quaternion rotation
		{
			get => par == null ? lr : par.rotation * lr;
			set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}

		Vector3 LossyScale => par == null ? ls : Vector3.Scale(par.LossyScale, ls);

		Vector3 ToWorld(Vector3 p)
		{
			var v = lp + lr * Vector3.Scale(ls, p);
			return par == null ? v : par.ToWorld(v);
		}

		internal Vector3 ToLocal(Vector3 p)
		{
			var v = Quaternion.Inverse(lr) * ((par == null ? p : par.ToLocal(p)) - lp);
			return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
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
				var sd = Root.gameObject.sd;
				par.kids.Remove(this);
				par = null;
				go.sd = sd;
			}
			if (p != null)
			{
				go.sd = null;
				Attach(p);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				var s = par == null ? Vector3.one : par.LossyScale;
				ls = new Vector3(ws.x / s.x, ws.y / s.y, ws.z / s.z);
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
			lp = t.lp;
			lr = t.lr;
			ls = t.ls;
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
