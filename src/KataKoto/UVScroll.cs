/*
 * Scrolls one or more textures on this renderer's material. Each entry adds its own velocity to an
 * offset every frame and writes it to the named texture property.
 */
using System;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// マテリアルのUVを上書きして、テクスチャをスクロールする
    /// </summary>
    public class UVScroll : MonoBehaviour
    {
        /// <summary>
        /// 反映情報
        /// </summary>
        [System.Serializable]
        public class BindData
        {
            public Vector2 scrollVec;
            public string texName;
        }

        [SerializeField] private BindData[] bindDataArray = default;

        private Vector2[] currents = default;
        private Material mat = default;

        private void Start()
        {
            // Renderer.material returns this renderer's own material instance, so other renderers
            // sharing the material do not scroll.
            mat = GetComponent<Renderer>().material;
            currents = new Vector2[bindDataArray.Length];
            for (var idx = 0; idx < currents.Length; idx++)
            {
                currents[idx] = Vector2.zero;
            }
        }

        private void Update()
        {
            for (var idx = 0; idx < bindDataArray.Length; idx++)
            {
                // scrollVec is in UV units per second: (0.5, 0) moves one full texture width every
                // 2 s.
                currents[idx] += (bindDataArray[idx].scrollVec * Time.deltaTime);
                mat.SetTextureOffset(bindDataArray[idx].texName, currents[idx]);
            }
        }
    }
}
