/*
 * One marker on the style reward gauge: an icon texture, a base panel shown only when unlocked,
 * and the star count that unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class RewardStyleContents : MonoBehaviour
    {
        [SerializeField]
        private RawImage basePanel;

        [SerializeField]
        private RawImage icon;

        [SerializeField]
        private Text counter;

        /// <summary>
        /// The texture is always replaced; isUnlocked only toggles the panel behind it.
        /// </summary>
        public void SetIcon(Texture texture, bool isUnlocked)
        {
            basePanel.enabled = isUnlocked;
            icon.texture = texture;
        }

        public void SetCount(int count)
        {
            counter.text = string.Format("{0}", count);
        }
    }
}
