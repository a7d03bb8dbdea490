/*
 * Slides a fixed set of page RectTransforms sideways like a carousel. Alignment lays the pages
 * side by side. Move tweens the incoming page from one page-width away to the origin while the
 * outgoing page slides off the other way, with the index wrapping at both ends. The isOnAnimation
 * flag rejects new moves until the sequence completes.
 */
using DG.Tweening;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class MovePageView : MonoBehaviour
    {
        [SerializeField]
        private Ease easeType = Ease.InOutSine;

        [SerializeField]
        private float moveDuration = 0.5f;

        [SerializeField]
        private RectTransform[] contents;

        private int current;
        private bool isOnAnimation;

        public int CurrentIndex
        {
            get
            {
                return current;
            }
        }

        public bool IsOnAnimation
        {
            get
            {
                return isOnAnimation;
            }
        }

        public RectTransform[] Contents
        {
            get
            {
                return contents;
            }
        }

        /// <summary>
        /// Each page is placed at the sum of the widths before it; widths 800, 800 and 600 give x =
        /// 0, 800 and 1600.
        /// </summary>
        public void Alignment()
        {
            float posX = 0;
            for (int i = 0; i < contents.Length; i++)
            {
                var localPosition = contents[i].localPosition;
                localPosition.x = posX;
                contents[i].localPosition = localPosition;
                posX += contents[i].sizeDelta.x;
            }
        }

        public void Move(int sign)
        {
            if (isOnAnimation) return;

            isOnAnimation = true;

            var last = current;
            // Adding Length before the modulo keeps the index non-negative: with 3 pages, current
            // 0 and sign -1 give (0 - 1 + 3) % 3 = 2.
            current = (current + sign + contents.Length) % contents.Length;

            var seq = DOTween.Sequence();
            // Both offsets use the incoming page's width: with sign 1 the new page starts at
            // -width and the old page ends at +width.
            var startPos = new Vector3(sign * -contents[current].sizeDelta.x, 0, 0);
            contents[current].localPosition = startPos;
            seq.Append(contents[current].DOLocalMove(Vector3.zero, moveDuration))
                .SetEase(easeType);

            var endPos = new Vector3(sign * contents[current].sizeDelta.x, 0, 0);
            seq.Join(contents[last].DOLocalMove(endPos, moveDuration))
                .SetEase(easeType);

            seq.OnComplete(() =>
            {
                isOnAnimation = false;
            });

            seq.Play();
        }
    }
}
