/*
 * A single board panel that renders its color and texture through one reused
 * MaterialPropertyBlock, and tracks a list of bound panel data that shrinks as panels are erased.
 * Start fills that list from the assigned PanelData, or from the data itself when it binds
 * nothing. Start then applies the color, and applies the selected texture for erasable panels.
 * OnPanelErased removes one entry and recolors to the newest remaining one, and CurrentPanel
 * reports which data is showing. PanelResult is a small value recording a panel's name, data and
 * world position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// パネル
    /// </summary>
    public class Panel : MonoBehaviour
    {
        /// <summary>パネルの長さ</summary>
        public static readonly float Length = 1.0f;
        /// <summary>パネルの長さの半分</summary>
        public static readonly float HalfLength = Length / 2f;
        /// <summary>マテリアルの色指定名</summary>
        static readonly int ColorNameID = Shader.PropertyToID("_Color");
        /// <summary>マテリアルのテクスチャ指定名</summary>
        static readonly int TextureNameID = Shader.PropertyToID("_MainTex");

        /// <summary>マテリアルの表示面</summary>
        [SerializeField]
        Renderer content;

        PanelData panelData;

        /// <summary>
        /// Created lazily by PropertyBlock and reused, so a color and a texture set in separate
        /// calls both stay on the renderer.
        /// </summary>
        MaterialPropertyBlock propertyBlock;

        /// <summary>今のパネル上にある併合パネル</summary>
        List<PanelData> bindPanelList = new List<PanelData>();

        public PanelData CurrentPanel
        {
            // Returns the panel's own data while no bound entry has been erased, which is when the
            // list count equals the bindPanels length. After some are erased it returns the last
            // remaining entry, and it returns null once all are gone. For example, with three
            // bound panels and one erased the count is 2, so the last of the remaining two is
            // returned.
            get
            {
                if (panelData == null)
                    return null;

                if (bindPanelList.Count == Data.bindPanels.Length)
                    return panelData;

                if (bindPanelList.Count > 0)
                    return bindPanelList.Last();

                return null;
            }
        }

        public PanelData Data
        {
            get { return panelData; }
            set { panelData = value; }
        }

        public Transform ContentTransform { get { return content.transform; } }

        MaterialPropertyBlock PropertyBlock
        {
            get
            {
                if (propertyBlock == null)
                    propertyBlock = new MaterialPropertyBlock();
                return propertyBlock;
            }
        }

        void Start()
        {
            // Without data there is nothing to bind or color, so the bound list stays empty and
            // CurrentPanel returns null.
            if (panelData)
            {
                SetBindPanelList();

                SetColor(panelData.color);

                if (panelData.IsErasable)
                {
                    var textureData = SingletonMonoBehaviour<GameData>.Instance.SelectedTextureData.Value;
                    SetTexture(textureData.texture);
                }
            }
        }

        public bool OnPanelErased(PanelData erasePanel)
        {
            // Removing data that is not in the list changes nothing; the result still reports
            // whether the list is empty.
            bindPanelList.Remove(erasePanel);

            if (bindPanelList.Count > 0)
            {
                var last = bindPanelList.Last();
                SetColor(last.color);
            }

            // True means every bound entry has now been erased.
            return bindPanelList.Count <= 0;
        }

        public bool IsMatchPanel(PanelData comparePanel)
        {
            var matched = bindPanelList.FirstOrDefault(data => data == comparePanel);
            return matched != null;
        }

        /// <summary>
        /// 表示面の色変更
        /// </summary>
        public void SetColor(Color color)
        {
            PropertyBlock.SetColor(ColorNameID, color);
            content.SetPropertyBlock(PropertyBlock);
        }

        /// <summary>
        /// 表示面のテクスチャ変更
        /// </summary>
        public void SetTexture(Texture texture)
        {
            // A null texture falls back to plain white, so only the color shows.
            if (texture == null)
                texture = Texture2D.whiteTexture;

            PropertyBlock.SetTexture(TextureNameID, texture);
            content.SetPropertyBlock(PropertyBlock);
        }

        void SetBindPanelList()
        {
            // A panel with no bound panels stands for itself, so after this runs the list holds at
            // least one entry.
            if (panelData.bindPanels == null || panelData.bindPanels.Length <= 0)
            {
                bindPanelList.Add(panelData);
            }
            else
            {
                foreach (var data in panelData.bindPanels)
                {
                    bindPanelList.Add(data);
                }
            }
        }
    }

    [System.Serializable]
    public struct PanelResult
    {
        public string Name { get; set; }
        public PanelData Data { get; set; }
        public Vector3 Position { get; set; }

        public bool IsNullOrEmpty()
        {
            // A default PanelResult has a null Name, so it counts as empty.
            return string.IsNullOrEmpty(Name) || Data == null;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", Name, Data, Position);
        }
    }
}
