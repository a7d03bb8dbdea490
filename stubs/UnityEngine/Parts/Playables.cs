// Stand-in for Unity's UnityEngine.Playables (PlayableDirector, PlayableAsset, PlayState): a timeline plays nothing;
// the director is Playing from Play until its asset's duration has passed in scaled time, then stops (Paused).
namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	// Concrete here (abstract in Unity) so the host can make blank timelines: CreateInstance, then set duration.
	public class PlayableAsset : ScriptableObject
	{
		public double duration;
	}

	public class PlayableDirector : Behaviour
	{
		[SerializeField] PlayableAsset m_PlayableAsset;
		[SerializeField] bool m_PlayOnAwake = true;
		double time;

		public PlayableAsset playableAsset { set => m_PlayableAsset = value; }
		public bool playOnAwake { set => m_PlayOnAwake = value; }
		public PlayState state { get; private set; }

		void OnEnable()
		{
			if (m_PlayOnAwake) Play();
		}

		void Update()
		{
			if (state == PlayState.Playing && (time += Time.deltaTime) >= (m_PlayableAsset != null ? m_PlayableAsset.duration : 0))
				state = PlayState.Paused;
		}

		public void Play()
		{
			time = 0;
			state = PlayState.Playing;
		}
	}
}
