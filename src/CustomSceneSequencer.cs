/*
 * Keeps a stack of scene names in step with SceneSequencer and counts scene changes so that every
 * showAdCount-th change plays an interstitial ad first. PushScene and PopScene update the stack,
 * add or remove the scene through SceneSequencer, and then raise OnPushScene or OnPopScene with
 * the name. StartChangeScene advances the counter. When the counter reaches the threshold it
 * resets and goes through StartChangeSceneWithAd, which waits for the ad coroutine to finish
 * before forwarding the change. Otherwise the change goes straight to SceneSequencer unless an ad
 * is already playing.
 */
using TelvaBex.KataKoto;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

/// <summary>
/// Scene遷移を制御する
/// </summary>
namespace TelvaBex {

    public class CustomSceneSequencer : SingletonMonoBehaviour<CustomSceneSequencer> {

        /// <summary>
        /// With 3, the third, sixth and ninth calls take the ad path; a value of 0 or 1 sends every
        /// call through it, because the incremented counter is already at least the threshold.
        /// </summary>
        [SerializeField, Header("広告出現回数 / シーン遷移回数")]
        private int showAdCount = 3;      // n回ごとに広告を出す
        /// <summary>
        /// Counts StartChangeScene calls since the last ad path and is reset to 0 when the
        /// threshold is reached.
        /// </summary>
        private int currentCount = 0;     // 遷移回数

        private Stack<string> sceneStack = new Stack<string>();
        /// <summary>
        /// Both events default to an empty lambda, so Invoke works even when nothing has
        /// subscribed.
        /// </summary>
        public Action<string> OnPushScene = (_)=> { };
        public Action<string> OnPopScene = (_)=> { };

        public string PeekScene()
        {
            // An empty stack returns string.Empty here instead of the InvalidOperationException
            // that Stack.Peek throws.
            if(!IsExistsStackScene())
            {
                return string.Empty;
            }

            return sceneStack.Peek();
        }

        public bool IsExistsStackScene()
        {
            return sceneStack.Count > 0;
        }

        /// <summary>
        /// シーンプッシュ
        /// </summary>
        public void PushScene(string sceneName)
        {
            sceneStack.Push(sceneName);
            SceneSequencer.AddScene(sceneName);
            OnPushScene.Invoke(sceneName);
        }

        /// <summary>
        /// シーンポップ
        /// </summary>
        public void PopScene()
        {
            // Stack.Pop throws InvalidOperationException on an empty stack, so check
            // IsExistsStackScene before calling.
            var sceneName = sceneStack.Pop();
            SceneSequencer.RemoveScene(sceneName);
            OnPopScene.Invoke(sceneName);
        }

        public void StartChangeScene(SceneList sceneList)
        {
            // Without a SceneSequencer the call does nothing at all, and the counter does not
            // advance either.
            if(SingletonMonoBehaviour<SceneSequencer>.IsNullInstance)
            {
                return;
            }

            // Trace with showAdCount 3: calls one and two forward directly, call three resets to 0
            // and plays the ad.
            currentCount++;
            if(currentCount >= showAdCount)
            {
                currentCount = 0;
                StartChangeSceneWithAd(sceneList);
            }
            else
            {
                // While an ad is running, the change is dropped, not queued; without the ad
                // service the scene changes.
                if (!SingletonMonoBehaviour<AdfurikunUtility>.IsNullInstance && SingletonMonoBehaviour<AdfurikunUtility>.Instance.IsOnProc)
                {
                    return;
                }
                SingletonMonoBehaviour<SceneSequencer>.Instance.StartChangeScene(sceneList);
            }
        }

        /// <summary>
        /// 広告を表示して遷移する
        /// </summary>
        private void StartChangeSceneWithAd(SceneList sceneList)
        {
            if(SingletonMonoBehaviour<SceneSequencer>.IsNullInstance)
            {
                return;
            }

            // Without the ad service the scene changes at once; the counter has already been
            // reset, so the ad turn is simply used up.
            if(SingletonMonoBehaviour<AdfurikunUtility>.IsNullInstance)
            {
                SingletonMonoBehaviour<SceneSequencer>.Instance.StartChangeScene(sceneList);
                return;
            }

            // An ad already in progress drops this change, and the next ad turn comes showAdCount
            // calls later.
            if(SingletonMonoBehaviour<AdfurikunUtility>.Instance.IsOnProc)
            {
                return;
            }
            // FromCoroutine emits once when PlayInterstitialProc finishes, and only then does the
            // scene change. AddTo(this) disposes the subscription if this object is destroyed
            // first, so the pending change is then dropped.
            Observable.FromCoroutine(() =>
                SingletonMonoBehaviour<AdfurikunUtility>.Instance.PlayInterstitialProc()
            )
            .Subscribe(_ =>
            {
                SingletonMonoBehaviour<SceneSequencer>.Instance.StartChangeScene(sceneList);
            })
            .AddTo(this);
        }

        private void DebugLog()
        {
            // Stack.ToArray lists items from the top down, so the log prints the newest scene
            // first.
            var array = sceneStack.ToArray();
            StringBuilder builder = new StringBuilder();
            builder.Append("-----<SceneStack>-----\n");
            for (int i = 0; i < sceneStack.Count; i++)
            {
                builder.Append(string.Format("{0}\n", array[i]));
            }
            Debug.Log(builder.ToString());
        }
    }
}
