/*
 * Builds a six-faced cube of panels under this object, then pushes a shared texture or per-face
 * data onto them. The three static arrays are parallel: index i gives a face's name, its local
 * offset of half a panel length along one axis, and its facing rotation. Initialize must run
 * before UpdatePanelTexture or Setup, because both walk the panels array it creates. Setup pairs
 * each face with panelData in the same PanelNames order.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TelvaBex.KataKoto
{
	/// <summary>
	/// プレイヤー部分に関わるView
	/// </summary>
	public class PlayerView : MonoBehaviour
	{
	    #region Constant Fields

        /// <summary>パネルの名前配列</summary>
        public static readonly string[] PanelNames
	        = new[] { "Left", "Right", "Bottom", "Top", "Front", "Back" };

	    /// <summary>パネルの初期座標配列</summary>
	    private static readonly Vector3[] PanelPositions = new Vector3[]
	        {
                new Vector3(-Panel.HalfLength, 0f, 0f),
                new Vector3(+Panel.HalfLength, 0f, 0f),
                new Vector3(0f, -Panel.HalfLength, 0f),
                new Vector3(0f, +Panel.HalfLength, 0f),
                new Vector3(0f, 0f, -Panel.HalfLength),
                new Vector3(0f, 0f, +Panel.HalfLength),
            };

        /// <summary>パネルの初期回転値配列</summary>
	    private static readonly Vector3[] PanelRotations = new Vector3[]
	        {
                new Vector3(-90f, +90f, 0f),
                new Vector3(-90f, -90f, 0f),
                new Vector3(180f, 0f, 0f),
                new Vector3(0f, 0f, 0f),
                new Vector3(-90f, 0f, 0f),
                new Vector3(+90f, 0f, 0f),
            };

	    #endregion

        /// <summary>生成するパネルプレハブ</summary>
        [SerializeField] private Panel panelPrefab = default;

        /// <summary>生成したパネルの配列</summary>
        private Panel[] panels = default;

        /// <summary>パネル配列</summary>
        public Panel[] Panels => panels;

	    /// <summary>
        /// パネルの生成と初期化
        /// </summary>
        public void Initialize()
        {
            // 6面の配列を作る
            panels = new Panel[PanelNames.Length];
            // Creates one panel per name. PanelPositions and PanelRotations must have at least as
            // many entries, or the indexing below throws.
            for (var idx = 0; idx < panels.Length; idx++)
            {
                // パネルの生成
                var panel = Instantiate(panelPrefab, transform);
                panel.name = PanelNames[idx];
                // Offsets are local to this object, so the cube is centred on its transform.
                panel.transform.localPosition = PanelPositions[idx];
                panel.transform.localEulerAngles = PanelRotations[idx];

                // The panel is stored at the name's index, so Setup can pair panelData[idx] with
                // the face of the same name.
                panels[idx] = panel;
            }
        }

	    /// <summary>
	    /// 全てのパネルにテクスチャを反映する
	    /// </summary>
	    /// <param name="texture">テクスチャ</param>
	    public void UpdatePanelTexture(Texture texture)
	    {
	        // Gives every face the same texture. Array.ForEach throws on a null array, so this
	        // needs Initialize first.
	        Array.ForEach(panels, panel => panel.SetTexture(texture));
	    }

        /// <summary>
        /// パネルの設定を反映
        /// </summary>
        /// <param name="panelData">パネル配列</param>
        public void Setup(PanelData[] panelData)
        {
            // panelData must hold at least panels.Length entries. Extra entries are ignored; fewer
            // throws out of range.
            for (var idx = 0; idx < panels.Length; idx++)
            {
                panels[idx].Data = panelData[idx];
                // The colour comes from the same data entry that was just assigned to Data.
                panels[idx].SetColor(panelData[idx].color);
            }
        }

    }
}
