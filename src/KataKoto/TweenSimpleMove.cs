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

        private Tweener tweener = default;

        private void Awake()
        {
            // The start point is captured once so each enable restarts the move from the same
            // place.
            from = transform.localPosition;
        }

        private void OnEnable()
        {
            // The tween of an earlier enable is killed, so only one runs.
            if (tweener != null)
            {
                tweener.Kill();
            }
            transform.localPosition = from;
            tweener = transform.DOLocalMove(to, duration).SetEase(easeType).SetLoops(loopCount, loopType);
        }
    }
}
