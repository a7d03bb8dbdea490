/*
 * Drives the MK Glow intensity and blur spread from the fever mode. Two looping DOTween tweens
 * pulse both values toward their base levels. A subscription to the game model's fever mode
 * restarts the tweens when fever begins, and pauses them at the base values when it ends.
 * Initialize must be called once with the game model, and the tweens and the subscription are tied
 * to this component's lifetime.
 */
using System;
using DG.Tweening;
using MK.Glow;
using UniRx;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// グローエフェクトコントローラ
    /// </summary>
    public class GlowEffectController : MonoBehaviour
    {
        /// <summary>グローエフェクト</summary>
        [SerializeField]
        MKGlowFree mkGlow;

        /// <summary>通常時のBlurSpread</summary>
        [SerializeField]
        float baseSpread = 0.6f;
        /// <summary>フィーバー開始時のBlurSpread</summary>
        [SerializeField]
        float maxSpread = 1.2f;
        /// <summary>通常時のGlowIntensity</summary>
        [SerializeField]
        float baseIntensity = 0.4f;
        /// <summary>フィーバー開始時のGlowIntensity</summary>
        [SerializeField]
        float maxIntensity = 0.6f;
        /// <summary>フェードイン／アウトの時間</summary>
        [SerializeField]
        float duration = 1f;

        /// <summary>
        /// 初期化
        /// フィーバー中はエフェクトを明滅させます
        /// </summary>
        /// <param name="gameModel">ゲーム用モデル</param>
        public void Initialize(GameModel gameModel)
        {
            // フェードイン⇔フェードアウトを繰り返す2つのTweenerを作成する
            var tweenIntensity = DOTween.To(() => mkGlow.GlowIntensityInner,
                intensity => mkGlow.GlowIntensityInner = intensity,
                baseIntensity,
                duration)
                .SetLoops(-1, LoopType.Yoyo);
            var tweenSpread = DOTween.To(() => mkGlow.BlurSpreadInner,
                spread => mkGlow.BlurSpreadInner = spread,
                baseSpread,
                duration)
                .SetLoops(-1, LoopType.Yoyo);
            // The endless tweens are killed with this controller.
            Disposable.Create(() =>
            {
                tweenIntensity.Kill();
                tweenSpread.Kill();
            }).AddTo(this);

            // モード毎に挙動を設定する
            // フィーバー
            //   リスタート
            // 通常
            //   Pause
            gameModel.FeverModel.Mode.DistinctUntilChanged()
                .Subscribe(mode =>
                {
                    // Only Fever and Normal are handled, so any other mode leaves the glow as it
                    // is; DistinctUntilChanged keeps a repeated mode value from restarting the
                    // pulse.
                    switch (mode)
                    {
                        case GimmickModeModel.PlayMode.Fever:
                            // The peak values are written before the tweens restart, so the glow
                            // shows the fever maximum at the moment fever begins.
                            mkGlow.GlowIntensityInner = maxIntensity;
                            mkGlow.BlurSpreadInner = maxSpread;
                            tweenIntensity.Restart();
                            tweenSpread.Restart();
                            break;
                        case GimmickModeModel.PlayMode.Normal:
                            // The tweens are paused before the base values are written, so no
                            // later tween step overwrites the base values with a mid-pulse level.
                            tweenIntensity.Pause();
                            tweenSpread.Pause();
                            mkGlow.GlowIntensityInner = baseIntensity;
                            mkGlow.BlurSpreadInner = baseSpread;
                            break;
                    }
                })
                .AddTo(this);
        }
    }
}
