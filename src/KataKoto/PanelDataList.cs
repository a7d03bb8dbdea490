/*
 * Groups a default panel kind with a list of kinds and integer ratios for random selection.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/PanelDataList")]
    public class PanelDataList : ScriptableObject
    {
        public PanelData defaultPanel;
        public PanelData[] list;

        [Tooltip("合計が 100 になる割合")]
        public int[] randomRatios;
    }
}
