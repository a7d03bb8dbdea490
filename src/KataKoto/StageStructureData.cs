/*
 * Pairs a stage layout with its starting cell and six panel kinds, ordered left, right, bottom,
 * top, front, back as the inspector header gives.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// ステージの情報
    /// StageBuilderで使われるやつ
    /// 行数と列数、開始座標、ステージコンテンツを持つ
    /// </summary>
    [CreateAssetMenu(menuName = "KataKoto/StageStructureData")]
    public class StageStructureData : ScriptableObject
    {
        public int startRow;
        public int startColumn;
        public StageData stageData;

        [SerializeField, Header("左右下上前後")]
        public PanelData[] panelData = new PanelData[6];
    }
}
