/*
 * One level number with its stage structures, which StageDataHolder indexes from zero.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/StageLevelData")]
    public class StageLevelData : ScriptableObject
    {
        public int level;
        public StageStructureData[] stageDataArray;
    }
}
