/*
 * Each time the graphic is enabled, resets its alpha to the value captured in Awake and tweens it
 * toward to with the configured ease and loops. When the tween completes, the GameObject is
 * deactivated. With loopCount −1, DOTween loops forever, so completion only happens with a finite
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// アルファのフェードをかける
    /// </summary>
    public class TweenSimpleFade : MonoBehaviour
    {
        [SerializeField] private LoopType loopType = default;
        [SerializeField] private float duration = 1.0f;
        [SerializeField] private Ease easeType = Ease.Linear;
        [SerializeField] private int loopCount = -1;
        [SerializeField] private float to = default;
        private float from = default;

        private Graphic graphic = default;

        private Tweener tweener = default;

        private void Awake()
        {
            graphic = GetComponent<Graphic>();
            // Captured once, so re-enabling always starts from the original alpha rather than a
            // faded one.
            from = graphic.color.a;
        }

        private void OnEnable()
        {
            // The tween of an earlier enable is killed, so only one runs.
            if (tweener != null)
            {
                tweener.Kill();
            }
            var color = graphic.color;
            color.a = from;
            graphic.color = color;

            // ToAlpha changes only the alpha channel and leaves the graphic's RGB as it is.
            tweener = DOTween.ToAlpha(
                        () => graphic.color,
                        value => graphic.color = value,
                        to,
                        duration)
                .SetEase(easeType)
                .SetLoops(loopCount, loopType)
                .OnComplete(() => this.gameObject.SetActive(false));
        }
    }
}
