// Stand-in for Unity's UnityEngine.Object and ScriptableObject (no engine here): names, destroyed-is-null
// comparison, end-of-frame Destroy, Instantiate as a deep hierarchy clone of serialized fields, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string nm;
		internal bool gone;

		public string name
		{
			get => this is Component c ? c.go?.nm : nm;
			set { if (this is Component c) c.go.nm = value; else nm = value; }
		}

		static bool Dead(Object o) => o is null || o.gone;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o is null && gone;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj)
		{
			if (obj && !Engine.doomed.Contains(obj)) Engine.doomed.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var g = target is Component c ? c.gameObject : target as GameObject;
			// A non-root target is ignored silently here; Unity logs a warning that
			// DontDestroyOnLoad only works for root GameObjects.
			if (g && g.transform.parent == null) g.sceneData = Engine.ddol;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		/// <summary>
		/// Only components on objects active in the hierarchy are searched, so asking for
		/// GameObject gives an empty array; Unity also returns other loaded objects of the type.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.Found(typeof(T)).Cast<T>().ToArray();

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> Clone(original, null, position, rotation);

		static T Clone<T>(T original, Transform parent, Vector3? pos, Quaternion rot) where T : Object
		{
			// Only a GameObject or a Component can be cloned here; any other Object, such as a
			// ScriptableObject, throws an InvalidCastException, whereas Unity copies it.
			var src = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<Object, Object>();
			var root = Copy(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var p in map)
				foreach (var f in Fields(p.Key.GetType()))
					f.SetValue(p.Value, CopyValue(f.GetValue(p.Key), f.FieldType, map, 0));
			var t = root.transform;
			if (parent != null) t.SetParent(parent, false);
			else
			{
				t.position = pos ?? src.transform.position;
				t.rotation = pos.HasValue ? rot : src.transform.rotation;
			}
			root.SetActive(src.activeSelf);
			return (T)map[original];
		}

		// Builds the clone hierarchy inactive (so nothing wakes) with the same component types; fields come later.
		static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(parent, s.name) { tag = s.tag };
			g.act = parent != null && s.act;
			map[s] = g;
			foreach (var c in s.comps) map[c] = g.Add(c.GetType());
			foreach (var k in s.transform.kids) Copy(k.gameObject, g.transform, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		// The fields Unity's serializer keeps, base class first: public or [SerializeField], not static/readonly/[NonSerialized],
		// of a serializable type.
		internal static FieldInfo[] Fields(Type t)
		{
			if (fields.TryGetValue(t, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var b = t; b != null && b != typeof(Object) && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
				l.InsertRange(0, b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType, true)));
			return fields[t] = l.ToArray();
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static bool IsSerializable(Type t, bool top)
		{
			if (t.IsArray) return top && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (IsList(t)) return top && IsSerializable(t.GetGenericArguments()[0], false);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine"
				|| t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
		}

		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map.TryGetValue(o, out var m) ? m : v;
			if (t.IsPrimitive || t.IsEnum) return v;
			if (t == typeof(string)) return v ?? "";
			if (t.IsArray)
			{
				var e = t.GetElementType();
				var a = (Array)v ?? Array.CreateInstance(e, 0);
				var n = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), e, map, depth), i);
				return n;
			}
			if (IsList(t))
			{
				var e = t.GetGenericArguments()[0];
				var n = (IList)Activator.CreateInstance(t);
				if (v != null) foreach (var x in (IList)v) n.Add(CopyValue(x, e, map, depth));
				return n;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine" || depth > 7) return v;
			var c = Activator.CreateInstance(v?.GetType() ?? t, true);
			if (v != null) foreach (var f in Fields(c.GetType())) f.SetValue(c, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
			return c;
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// This stub only constructs the object; Unity's CreateInstance also calls Awake and
		/// OnEnable on it.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}
}
