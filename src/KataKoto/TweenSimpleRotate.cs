/*
 * Rotates the transform from its Awake rotation toward the to Euler angles when enabled, using
 * FastBeyond360 so angles past 360 make full turns. Only a Restart loop type rebuilds the tween on
 * each enable. With other loop types, a tween created earlier is kept and not restarted.
 */
using UnityEngine;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 動き
    /// </summary>
    public class TweenSimpleRotate : MonoBehaviour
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
            // Captured once, so each rebuild starts from the original rotation.
            from = transform.localRotation.eulerAngles;
        }

        private void OnEnable()
        {
            // For non-Restart loops, the first tween created stays in place.
            if (tweener != null && loopType != LoopType.Restart)
            {
                return;
            }

            // The tween of an earlier enable is killed, so only one runs.
            if (tweener != null)
            {
                tweener.Kill();
            }
            transform.localRotation = Quaternion.Euler(from);
            tweener = transform
                        .DOLocalRotate(to, duration, RotateMode.FastBeyond360)
                        .SetEase(easeType)
                        .SetLoops(loopCount, loopType);
        }
    }
}
