/*
 * Describes one stage layout: a 2D grid of panel kinds plus a list of warp entries keyed by their
 * source cell. CreateWarpData looks an entry up before adding one, so each source cell gets at
 * most one entry when entries are created through it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/StageData")]
    public class StageData : ScriptableObject
    {
        [System.Serializable]
        public class StageContents : Array2D<PanelData>
        {
            /// <summary>
            /// Overwrites every cell, including ones already set, unlike FillInEmpty.
            /// </summary>
            public void ResetPanelData(PanelData panel)
            {
                for (int i = 0; i < array.Length; i++) array[i] = panel;
            }

            public void FillInEmpty(PanelData panel)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    // Only null cells change. For example, a grid with two empty cells gets
                    // exactly those two set to the given panel.
                    if (array[i] != null) continue;
                    array[i] = panel;
                }
            }
        }

        public StageContents contents;

        /// <summary>
        /// ワープパネルの座標指定レイヤー
        /// </summary>
        public List<WarpGimmickData> warpLayer = new List<WarpGimmickData>();

        /// <summary>
        /// input座標からワープギミック情報を探す
        /// </summary>
        /// <returns>存在しない場合は null</returns>
        public WarpGimmickData GetWarpData(int row, int column)
        {
            // Matches on the source cell only; if several entries share it, the earliest one wins.
            return warpLayer.FirstOrDefault(
              data => data.from.row == row && data.from.column == column);
        }

        /// <summary>
        /// ワープギミック情報を作成して返す
        /// </summary>
        public WarpGimmickData CreateWarpData(int row, int column)
        {
            var data = GetWarpData(row, column);
            if (data == null)
            {
                // The new entry starts at the given cell, so the next lookup finds it.
                data = new WarpGimmickData();
                data.from.Set(row, column);
                warpLayer.Add(data);
            }

            return data;
        }
    }
}
