/*
 * Keeps the BGM and SE volume sliders in step with the two players' master volumes. Start copies
 * the current volumes into the sliders, and the change handlers write slider values back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    // BGMとSEの各ボリュームバーを制御
    public class SoundControllView : MonoBehaviour
    {
        [SerializeField]
        private Slider bgmSlider = default;
        [SerializeField]
        private Slider seSlider = default;
        [SerializeField]
        private string testPlaySE = string.Empty;

        // スライダーを変更した時のボリューム設定
        public void OnBgmVolumeChanged(float volume)
        {
            // Takes the volume from the event argument, while the SE handler reads seSlider.value
            // directly.
            BGMPlayer.Instance.MasterVolume = volume;
        }

        public void OnSeVolumeChanged()
        {
            SEPlayer.Instance.SEMasterVolume = seSlider.value;
            // Plays the test sound on every change, so the user hears the new SE level at once.
            SEPlayer.Instance.PlayOneShot(testPlaySE);
        }

        private void Start()
        {
            bgmSlider.value = BGMPlayer.Instance.MasterVolume;
            seSlider.value = SEPlayer.Instance.SEMasterVolume;
        }
    }
}
