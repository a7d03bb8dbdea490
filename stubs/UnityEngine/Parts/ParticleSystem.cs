// Stand-in for Unity's UnityEngine.ParticleSystem: emits nothing; it plays on enable and counts as alive until
// main.duration seconds of scaled time have passed.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public float duration { set => system.duration = value; }
		}

		[SerializeField] float duration = 5f;
		bool playing;
		float startTime;

		public MainModule main => new MainModule(this);

		void OnEnable()
		{
			playing = true;
			startTime = Time.time;
		}

		public bool IsAlive() => playing && Time.time - startTime < duration;
	}
}
