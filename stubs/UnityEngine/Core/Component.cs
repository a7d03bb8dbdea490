// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (no engine here): lookups forwarded to
// the GameObject, enabled with OnEnable/OnDisable, coroutines run by the Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awake, on, started;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		internal virtual bool Enabled => true;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		internal override bool Enabled => m_Enabled;
		public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!awake || !go.Live) return;
				if (value) Engine.Wake(this);
				else if (on)
				{
					on = false;
					Engine.Send(this, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.Live)
			{
				System.Console.WriteLine($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Engine.running.Add(c);
			c.Run();
			return c;
		}

		/// <summary>
		/// Here any MonoBehaviour can stop any Coroutine because the owner is not checked; in
		/// Unity, a coroutine must be stopped through the MonoBehaviour that started it.
		/// </summary>
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}
	}
}
