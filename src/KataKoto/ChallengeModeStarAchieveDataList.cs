/*
 * Looks up the row for a level and stage. With several matches the first in list order wins; with
 * none the result is null.
 */
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "TelvaBex/KataKoto/Data/ChallengeModeStarAchieveDataList")]
    public class ChallengeModeStarAchieveDataList : ImportableObjectList<ChallengeModeStarAchieveData>
    {
        public ChallengeModeStarAchieveData GetAchieveData(int level, int stage)
        {
            return list.FirstOrDefault(data => data.level == level && data.stage == stage);
        }
    }
}
