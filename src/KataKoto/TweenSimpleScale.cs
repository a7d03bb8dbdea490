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

        private void Awake()
        {
            // Scale resets to the authored value on each enable before the tween starts.
            from = transform.localScale;
        }

        private void OnEnable()
        {
            transform.localScale = from;
            transform.DOScale(to, duration).SetEase(easeType).SetLoops(loopCount, loopType);
        }
    }
}
