using System.Collections;
using System.Linq;
using UnityEngine;

namespace TelvaBex
{
	/// <summary>
	/// Plays one BGM at a time through audioSource; clips are looked up by file name.
	/// </summary>
	public class BGMPlayer : SingletonMonoBehaviour<BGMPlayer>
	{
		[SerializeField]
		AudioSource audioSource;

		[SerializeField]
		AudioClip[] clips;

		float masterVolume = 1f;
		float volume = 1f;
		Coroutine changeCoroutine;
		bool isChanging;

		/// <summary>
		/// Multiplies every BGM's own volume.
		/// </summary>
		public float MasterVolume
		{
			get { return masterVolume; }
			set
			{
				masterVolume = value;
				audioSource.volume = masterVolume * volume;
			}
		}

		public void Play(string fileName)
		{
			Play(fileName, 1f, 1f, 1f, true);
		}

		/// <summary>
		/// The playing BGM fades out over fade seconds before the new one starts. An unknown name
		/// plays nothing, and the BGM already playing is kept unless another change is under way.
		/// </summary>
		public void Play(string fileName, float volume, float fade, float pitch, bool loop)
		{
			var clip = clips.FirstOrDefault(c => c != null && c.name == fileName);
			if (clip == null || (!isChanging && audioSource.clip == clip && audioSource.isPlaying))
			{
				return;
			}

			if (changeCoroutine != null)
			{
				StopCoroutine(changeCoroutine);
			}
			isChanging = true;
			changeCoroutine = StartCoroutine(ChangeBGM(clip, volume, fade, pitch, loop));
		}

		IEnumerator ChangeBGM(AudioClip clip, float volume, float fade, float pitch, bool loop)
		{
			if (audioSource.isPlaying)
			{
				// ポーズ中も止まらないようにタイムスケールを無視する
				float startVolume = audioSource.volume;
				for (float time = 0f; time < fade; time += Time.unscaledDeltaTime)
				{
					audioSource.volume = startVolume * (1f - time / fade);
					yield return null;
				}
				audioSource.Stop();
			}

			this.volume = volume;
			audioSource.clip = clip;
			audioSource.pitch = pitch;
			audioSource.loop = loop;
			audioSource.volume = masterVolume * volume;
			audioSource.Play();
			isChanging = false;
		}
	}
}
