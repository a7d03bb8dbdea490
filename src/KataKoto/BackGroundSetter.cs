/*
 * Keeps a stage background and a fever background under this object in step with a GameModel. Each
 * change of stage level builds that level's background prefab, and fever mode crossfades the two
 * backgrounds over one second. Initialize wires UniRx subscriptions that end with this component.
 * Awake prepares feverBG, so it must run before any fever or reset event. The one coroutine field
 * is shared, so a new fade or a reset first stops the fade that is running.
 */
using System.Collections;
using UniRx;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class BackGroundSetter : MonoBehaviour
    {
        [SerializeField]
        GameObject objFeverBG;

        BackGroundScroller currentBG;
        BackGroundScroller feverBG;

        /// <summary>
        /// Holds the fade that is running, or null. Both fever handlers replace it, and the Reset
        /// handler stops it and clears it.
        /// </summary>
        Coroutine coroutine;

        public void Initialize(GameModel gameModel)
        {
            // DistinctUntilChanged skips repeated values, so the prefab is rebuilt only when the
            // level number actually changes.
            gameModel.StageLevel.DistinctUntilChanged()
                .Subscribe(value =>
                {
                    SetBackGround(value);
                })
                .AddTo(this);

            gameModel.State.DistinctUntilChanged()
            .Where(value => value == GameState.Reset)
            .Subscribe(_ =>
            {
                // The fade is stopped first so that it cannot change alpha or active state after
                // the reset has restored them.
                if(coroutine != null)
                {
                    StopCoroutine(coroutine);
                    coroutine = null;
                }
                // Needs currentBG, so a stage level must have been applied before a Reset arrives.
                currentBG.InitColor();
                feverBG.InitColor();
                currentBG.gameObject.SetActive(true);
                objFeverBG.SetActive(false);
            }).AddTo(this);

            var observable = gameModel.FeverModel.Mode.DistinctUntilChanged();
            // Starts while the stage background shows, so fever coming back during the fade-out
            // fades in again.
            observable.Where(value => value == GimmickModeModel.PlayMode.Fever)
                .Where(_ => currentBG.gameObject.activeInHierarchy == true)
                .Subscribe(_ =>
                {
                    // Stopping the old fade keeps two coroutines from writing alpha during the
                    // same frames.
                    if(coroutine != null)
                    {
                        StopCoroutine(coroutine);
                    }
                    coroutine = StartCoroutine(FadeFeverBG(true));
                })
                .AddTo(this);

            // Fires only while the fever background is showing, so a Normal value with no fever
            // before it starts no fade.
            observable.Where(value => value == GimmickModeModel.PlayMode.Normal)
                .Where(_ => objFeverBG.activeInHierarchy == true)
                .Subscribe(_ =>
                {
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                    }
                    coroutine = StartCoroutine(FadeFeverBG(false));
                })
                .AddTo(this);
        }

        private void Awake()
        {
            // Looks up the scroller under the serialized fever object once; every handler in
            // Initialize then uses it.
            feverBG = objFeverBG.GetComponentInChildren<BackGroundScroller>();
            feverBG.SetUp();
        }

        void SetBackGround(int stageLevel)
        {
            // The old instance is destroyed; a running fade hides the new one when it ends.
            if (currentBG != null)
            {
                Destroy(currentBG.gameObject);
            }

            GameObject asset = SingletonMonoBehaviour<StageDataHolder>.Instance.GetBackGround(stageLevel);
            var obj = Instantiate(asset, transform);
            currentBG = obj.GetComponent<BackGroundScroller>();
            currentBG.SetUp();
        }

        /// <summary>
        /// The two backgrounds get values that always add up to 1. For example, t = 0.25 gives the
        /// stage background 0.25 and fever 0.75.
        /// </summary>
        void LerpAlpha(float t)
        {
            currentBG.LerpAlpha(t);
            feverBG.LerpAlpha(1 - t);
        }

        IEnumerator FadeFeverBG(bool isFadeIn)
        {
            var fadeInObj = isFadeIn ? objFeverBG : currentBG.gameObject;

            // Activated before the loop so it is drawn from the first frame of the fade.
            fadeInObj.SetActive(true);

            float fadeTime = 1.0f;
            // time counts down from 1.0 by the frame time. With time at 0.4, a fade-in passes t =
            // 0.4 and a fade-out passes t = 0.6.
            float time = fadeTime;
            while (time >= 0)
            {
                time -= Time.deltaTime;

                float t = isFadeIn ? (time / fadeTime) : 1 - (time / fadeTime);
                LerpAlpha(t);

                yield return null;
            }

            // Hidden only after the fade finishes, so both backgrounds draw during the crossfade;
            // read now, as a level change may have replaced the stage background.
            var fadeOutObj = isFadeIn ? currentBG.gameObject : objFeverBG;
            fadeOutObj.SetActive(false);
            yield break;
        }
    }
}
