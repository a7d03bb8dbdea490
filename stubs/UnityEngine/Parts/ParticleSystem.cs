// Stand-in for Unity's UnityEngine.ParticleSystem: emits nothing; it counts as alive from Play (or enable, when it
// plays on awake) until main.duration seconds of scaled time have passed.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public float duration { get => system.duration; set => system.duration = value; }
			public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
		}

		[SerializeField] float duration = 5f;
		[SerializeField] bool playOnAwake = true;
		bool playing;
		float startTime;

		public MainModule main => new MainModule(this);

		void OnEnable()
		{
			if (playOnAwake) Play();
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public bool IsAlive() => playing && Time.time - startTime < duration;
	}
}
