/*
 * Plays the BGM named by fileName through BGMPlayer, either on Start when isPlayOnStart is set or
 * whenever Play is called, and does nothing if no BGMPlayer instance exists.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class SimpleBgmPlayer : MonoBehaviour
    {
        [SerializeField]
        private bool isPlayOnStart = true;

        [SerializeField]
        private string fileName = string.Empty;

        public void Play() {
            PlayBGM(fileName);
        }

        void Start()
        {
            if (isPlayOnStart)
            {
                Play();
            }
        }

        void PlayBGM(string filename)
        {
            if (BGMPlayer.IsNullInstance)
            {
                return;
            }
            BGMPlayer.Instance.Play(filename, 1f, 1f, 1f, true);
        }
    }
}
