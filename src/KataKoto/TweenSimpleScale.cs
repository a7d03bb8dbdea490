/*
 * Each time the transform is enabled, resets its scale to the value captured in Awake and tweens
 * it to the target. loopCount −1 repeats forever.
 */
using UnityEngine;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// スケール
    /// </summary>
    public class TweenSimpleScale : MonoBehaviour
    {
        [SerializeField] private LoopType loopType = default;
        [SerializeField] private float duration = 1.0f;
        [SerializeField] private Ease easeType = Ease.Linear;
        [SerializeField] private int loopCount = -1;
        [SerializeField] private Vector3 to = Vector3.zero;
        private Vector3 from = default;

        private Tweener tweener = default;

        private void Awake()
        {
            // Captured once, so each enable restarts from the original scale rather than a
            // mid-tween one.
            from = transform.localScale;
        }

        private void OnEnable()
        {
            // The tween of an earlier enable is killed, so only one runs.
            if (tweener != null)
            {
                tweener.Kill();
            }
            transform.localScale = from;
            tweener = transform.DOScale(to, duration).SetEase(easeType).SetLoops(loopCount, loopType);
        }
    }
}
