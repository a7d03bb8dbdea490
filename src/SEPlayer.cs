using System.Linq;
using UnityEngine;

namespace TelvaBex
{
	/// <summary>
	/// Plays sound effects through audioSource; clips are looked up by file name.
	/// </summary>
	public class SEPlayer : SingletonMonoBehaviour<SEPlayer>
	{
		[SerializeField]
		AudioSource audioSource;

		[SerializeField]
		AudioClip[] clips;

		public float SEMasterVolume
		{
			get { return audioSource.volume; }
			set { audioSource.volume = value; }
		}

		/// <summary>
		/// An unknown name plays nothing.
		/// </summary>
		public void PlayOneShot(string fileName)
		{
			var clip = clips.FirstOrDefault(c => c != null && c.name == fileName);
			if (clip != null)
			{
				audioSource.PlayOneShot(clip);
			}
		}
	}
}
