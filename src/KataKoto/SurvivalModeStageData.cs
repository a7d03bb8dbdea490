/*
 * Configures one survival difficulty: its stage count, time, combo time table, and the levels
 * whose stages it draws from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/SurvivalModeStageData")]
    public class SurvivalModeStageData : ScriptableObject
    {
        public ChallengeLevel level;
        public int stageCount;
        public int time;
        public ComboTimeData comboTimeData;

        public StageLevelData[] dataArray;

        /// <summary>
        /// Flattens the stages of every level into one array, level by level in array order. For
        /// example, levels of 3 and 2 stages give 5 entries.
        /// </summary>
        public StageStructureData[] GetStructureDataArray()
        {
            List<StageStructureData> list = new List<StageStructureData>();
            for (int i = 0; i < dataArray.Length; i++)
            {
                var data = dataArray[i];
                foreach (var structureData in data.stageDataArray) list.Add(structureData);
            }

            return list.ToArray();
        }
    }
}
