/*
 * Applies a sprite and tint from an IconColorData asset to the Image on the same GameObject. It
 * can do this at once, or as a coroutine that waits, may play a sound effect, swaps the icon and
 * shrinks it from double size back to normal. Awake applies the serialized asset when one is
 * assigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
    public class IconDataSetter : MonoBehaviour
    {
        [SerializeField]
        private IconColorData colorData;

        private Image img;

        /// <summary>
        /// Looks up the Image on first use and caches it for every later set.
        /// </summary>
        private Image GetImage
        {
            get
            {
                if (img == null)
                {
                    img = GetComponent<Image>();
                }
                return img;
            }
        }

        public void SetIconData(IconColorData data)
        {
            GetImage.sprite = data.icon;
            GetImage.color = data.color;
        }

        public IEnumerator SetIconAnim(IconColorData data, float delay = 0f, string seName = "")
        {
            yield return new WaitForSeconds(delay);

            if (!string.IsNullOrEmpty(seName))
            {
                SEPlayer.Instance.PlayOneShot(seName);
            }

            SetIconData(data);

            // The icon jumps to 2x on X and Y, and the coroutine ends only after the 0.4 s tween
            // back to scale 1 calls OnComplete.
            transform.localScale = new Vector3(2f, 2f, 1f);
            bool isFinished = false;
            transform.DOScale(1f, 0.4f).OnComplete(() =>
            {
                isFinished = true;
            });

            yield return new WaitUntil(() => isFinished);
        }

        private void Awake()
        {
            if (colorData)
            {
                SetIconData(colorData);
            }
        }
    }
}
