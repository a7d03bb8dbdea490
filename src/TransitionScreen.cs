/*
 * Drives a full-screen fade by animating fadeAlpha in a coroutine, while Update copies fadeColor
 * with that alpha into the Image every frame. The three public start methods share
 * StartFadeInternal, which stops any running fade before starting the next. FadeInternal sets
 * finished and calls the callback once the alpha reaches its target. StartLoadingAnimation and
 * StopLoadingAnimation toggle a flag. StartLoadingAnimation also switches the color to black and
 * fades out when the color is not already black.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex
{
    public class TransitionScreen : SingletonMonoBehaviour<TransitionScreen>
    {
        public enum FadeMode
        {
            FadeIn,
            FadeOut,
        }
        [SerializeField]
        GameObject canvasObject;
        [SerializeField]
        Image image;
        [SerializeField]
        float defaultDuration = 1f;
        /// <summary>
        /// 0 is fully clear and 1 fully covering; because Update applies this value, writing it
        /// directly also changes the screen.
        /// </summary>
        public float fadeAlpha;
        public Color fadeColor = new Color(0f, 0f, 0f, 0f);
        /// <summary>
        /// Set to false by StartFadeInternal until FadeInternal reaches its target, and set to true
        /// in Awake so that waiters pass at once when no fade has run.
        /// </summary>
        public bool finished { get; private set; }
        bool playAnimation;
        Coroutine fadeCoroutine;
        public FadeMode fadeMode { get; set; }
        public void SetColor(Color color)
        {
            fadeColor = color;
        }

        public void StartFadeIn(float duration = 0.0f, System.Action finishedCallback = null)
        {
            // A zero duration means defaultDuration, so StartFadeIn() runs for one second with the
            // default of 1. Any nonzero value, even a negative one, is used as given.
            float fadeDuration = (duration != 0.0f) ? duration : defaultDuration;
            StartFadeInternal(FadeMode.FadeIn, fadeDuration, finishedCallback);
        }

        public void StartFadeOut(float duration = 0.0f, Action finishedCallback = null)
        {
            float fadeDuration = (duration != 0.0f) ? duration : defaultDuration;
            StartFadeInternal(FadeMode.FadeOut, fadeDuration, finishedCallback);
        }

        public void StartFade(FadeMode fadeMode, float duration, Action finishedCallback = null)
        {
            float fadeDuration = (duration != 0.0f) ? duration : defaultDuration;
            StartFadeInternal(fadeMode, fadeDuration, finishedCallback);
        }

        void StartFadeInternal(FadeMode fadeMode, float fadeDuration, Action finishedCallback)
        {
            finished = false;
            this.fadeMode = fadeMode;
            // A fade-in clears the screen to alpha 0, and a fade-out covers it at alpha 1.
            float targetAlpha = (fadeMode == FadeMode.FadeIn) ? 0.0f : 1.0f;
            if (image != null)
            {
                // The image is shown again because a finished fade-in hides it.
                image.gameObject.SetActive(true);
            }

            // A fade still running is stopped, so only the new one moves the alpha and ends.
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = StartCoroutine(FadeInternal(fadeMode, targetAlpha, fadeDuration, finishedCallback));
        }

        public virtual IEnumerator FadeInternal(FadeMode fadeMode, float targetAlpha, float fadeDuration, Action finishedCallback)
        {
            // Starting from the current alpha lets an interrupted fade continue from where it
            // stopped, for example from 0.4 to 1 over the full duration.
            float startAlpha = fadeAlpha;
            if (startAlpha == targetAlpha)
            {
                yield return null;
            }

            float timer = 0f;
            while (timer < fadeDuration)
            {
                // The ratio is taken before deltaTime is added. With a duration of 1 and frames of
                // 0.25, the ratios are 0, 0.25, 0.5 and 0.75, and the target is then set after the
                // loop.
                var fadeRatio = timer / fadeDuration;
                timer += Time.deltaTime;
                fadeRatio = Mathf.Clamp01(fadeRatio);
                fadeAlpha = Mathf.Lerp(startAlpha, targetAlpha, fadeRatio);
                yield return null;
            }

            // Snaps to the exact target, since the loop's last ratio stays below 1.
            fadeAlpha = targetAlpha;
            finished = true;
            if (finishedCallback != null)
            {
                finishedCallback();
            }

            if (image != null)
            {
                // フェードイン終了時は、画像を非表示にして次のシーンの描画に一任する
                // （フェードインの終了時に操作に遅延が見られるのを防ぐため）
                if (fadeMode == FadeMode.FadeIn)
                {
                    image.gameObject.SetActive(false);
                }
            }
        }

        public void StartLoadingAnimation()
        {
            if (playAnimation)
            {
                // Repeated calls while the flag is set do not restart the fade.
                return;
            }
            playAnimation = true;

            //フェードアウトのアニメーション
            if ( fadeColor != Color.black )
            {
                // The fade-out starts only when the color was not black already, and the color is
                // forced to black first.
                fadeColor = Color.black;
                StartFadeOut();
            }
        }

        public void StopLoadingAnimation()
        {
            if (!playAnimation)
            {
                return;
            }
            playAnimation = false;
        }

        public void UpdateProgress(float progress)
        {

        }

        protected override void Awake()
        {
            base.Awake();
            // Starts as finished so that anything waiting on it before the first fade does not
            // block.
            finished = true;

            if (image != null)
            {
                // The image stays hidden until the first fade begins.
                image.gameObject.SetActive(false);
            }
        }

        protected void Update()
        {
            //フェードアウト・インの色を変更する処理
			if (image != null)
			{
				// The color is reapplied every frame, so a change to fadeColor or fadeAlpha shows
				// on the next frame.
				image.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha);
			}
        }
    }
}
