using UnityEngine;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 動き
    /// </summary>
    public class TweenSimpleMove : MonoBehaviour
    {
        [SerializeField] private LoopType loopType = default;
        [SerializeField] private float duration = 1.0f;
        [SerializeField] private Ease easeType = Ease.Linear;
        [SerializeField] private int loopCount = -1;
        [SerializeField] private Vector3 to = Vector3.zero;
        private Vector3 from = default;

        private void Awake()
        {
            // The start point is captured once so each enable restarts the move from the same
            // place; a new tween is added on every enable.
            from = transform.localPosition;
        }

        private void OnEnable()
        {
            transform.localPosition = from;
            transform.DOLocalMove(to, duration).SetEase(easeType).SetLoops(loopCount, loopType);
        }
    }
}
