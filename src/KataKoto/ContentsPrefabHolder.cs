/*
 * Instantiates the configured prefab under parent on each call and returns the new instance.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    // コンテンツビューのプレハブを生成するコンポーネント
    // 別のビュークラスにアタッチして実行時にコンテンツを生成する用
    public class ContentsPrefabHolder : MonoBehaviour
    {
        [SerializeField]
        Transform parent;

        [SerializeField]
        GameObject prefab;

        public GameObject CreateContents()
        {
            return Instantiate(prefab, parent);
        }
    }
}
