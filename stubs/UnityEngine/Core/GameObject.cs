// Stand-in for Unity's UnityEngine.GameObject (no engine here): components, [RequireComponent], activity with
// Awake/OnEnable/OnDisable as the object becomes active or inactive in the hierarchy, scene, Find, tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal SceneData sceneData;
		internal bool act = true;

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		/// <summary>
		/// This stub accepts any string as a tag; Unity throws when a tag is set that is not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => act;
		public bool activeInHierarchy => act && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Scene scene => new Scene(RootSceneData);
		internal SceneData RootSceneData => transform.Root.gameObject.sceneData;
		internal bool Live => !gone && activeInHierarchy && RootSceneData?.building != true;

		public GameObject(string name) : this(null, name) { }

		internal GameObject(Transform parent, string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)Add(typeof(Transform));
			if (parent == null) sceneData = Engine.Target;
			else transform.Attach(parent);
		}

		/// <summary>
		/// Compares the whole name, so a '/' path, which Unity accepts, matches only an object
		/// literally named that way.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => !g.gone && g.name == name && g.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = Add(type);
			if (Live) Engine.Wake(c);
			return c;
		}

		// Adds without waking; a RectTransform replaces the plain Transform as in Unity.
		internal Component Add(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type) && transform != null)
			{
				if (type != typeof(RectTransform) || transform is RectTransform) return transform;
				var rt = new RectTransform { go = this };
				rt.Take(transform);
				comps[0] = transform = rt;
				return rt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is Transform t) transform = t; else Engine.comps.Add(c);
			return c;
		}

		public void SetActive(bool value)
		{
			if (act == value) return;
			bool was = Live;
			act = value;
			Engine.Changed(this, was);
		}

		Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}

		void Collect<T>(List<T> l, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			l.AddRange(comps.OfType<T>());
			foreach (var k in transform.kids) k.gameObject.Collect(l, inactive);
		}
	}
}
