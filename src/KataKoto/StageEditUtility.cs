using UnityEngine;

namespace TelvaBex.KataKoto
{
    public static class StageEditUtility
    {
        /// <summary>
        /// One panel of the list picked by randomRatios (percentages adding up to 100), or
        /// defaultPanel when the ratios pick none.
        /// </summary>
        public static PanelData CreateRandomPanelData(PanelDataList dataList)
        {
            int value = Random.Range(0, 100);
            int count = Mathf.Min(dataList.list.Length, dataList.randomRatios.Length);
            for (int i = 0; i < count; i++)
            {
                value -= dataList.randomRatios[i];
                if (value < 0)
                {
                    return dataList.list[i];
                }
            }
            return dataList.defaultPanel;
        }
    }
}
