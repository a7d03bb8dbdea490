/*
 * Destroys its GameObject once every ParticleSystem found under it at Start is no longer alive.
 * SkipWhile checks each frame and holds frames back while any system is alive. The first frame
 * with none alive reaches Destroy, and with no systems found that is the first frame.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// パーティクル破壊
    /// </summary>
    public class ParticleDestroyer : MonoBehaviour
    {
        /// <summary>パーティクルシステム</summary>
        ParticleSystem[] particles;

        void Start()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
            this.UpdateAsObservable()
                .Where(_ => particles != null)
                // パーティクルシステムが一つでも再生中なら待つ
                .SkipWhile(_ =>
                {
                    foreach (var particle in particles)
                    {
                        if (particle.IsAlive())
                            return true;
                    }
                    return false;
                })
                // パーティクルシステムが終わっていたら破棄
                .Subscribe(_ => Destroy(gameObject))
                .AddTo(gameObject);
        }
    }
}
