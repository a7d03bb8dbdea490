// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: no sound; a source prints what it plays (clip,
// volume, loop) and counts as playing for the clip's length in unscaled time, or until stopped when looping.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }

		public float length { get; private set; }

		// A blank clip of lengthSamples samples at frequency Hz.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;
		bool playing;
		float startTime;

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public float pitch { set { } }
		public bool loop { set => m_Loop = value; }
		public bool isPlaying => playing && m_Clip != null && (m_Loop || Time.unscaledTime - startTime < m_Clip.length);

		public void Play()
		{
			if (m_Clip == null) return;
			Console.WriteLine(FormattableString.Invariant($"Audio: play {m_Clip.name} volume {m_Volume} loop {m_Loop}"));
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop()
		{
			if (isPlaying) Console.WriteLine($"Audio: stop {m_Clip.name}");
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null) return;
			Console.WriteLine(FormattableString.Invariant($"Audio: one shot {clip.name} volume {m_Volume * volumeScale}"));
		}
	}
}
