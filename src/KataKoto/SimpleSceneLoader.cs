/*
 * Scene navigation helpers for buttons. Stacked scenes are pushed and popped through
 * CustomSceneSequencer, and full changes go through SceneSequencer with a serialized scene list.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class SimpleSceneLoader : MonoBehaviour
    {
        [SerializeField]
        SceneList loadSceneList;

        [SerializeField]
        string addSceneName;

        public void BackScene()
        {
            // Going back pops a stacked scene when one exists; otherwise it does a full change to
            // loadSceneList.
            if (SingletonMonoBehaviour<CustomSceneSequencer>.Instance.IsExistsStackScene())
            {
                RemoveCurrentScene();
            }
            else
            {
                // シーン遷移
                LoadScene();
            }
        }

        /// <summary>
        /// シーン読み込み
        /// </summary>
        public void LoadScene()
        {
            SingletonMonoBehaviour<SceneSequencer>.Instance.StartChangeScene(loadSceneList);
        }

        /// <summary>
        /// シーンを積む
        /// </summary>
        public void AddScene() => SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PushScene(addSceneName);

        /// <summary>
        /// 現在のシーンの削除
        /// </summary>
        public void RemoveCurrentScene() => SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
    }
}
