/*
 * Finds the imported row for a ChallengeLevel: the first match in list order, or null when none
 * exists.
 */
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "TelvaBex/KataKoto/Data/SurvivalModeStarAchieveDataList")]
    public class SurvivalModeStarAchieveDataList : ImportableObjectList<SurvivalModeStarAchieveData>
    {
        public SurvivalModeStarAchieveData GetAchieveData(ChallengeLevel level)
        {
            return list.FirstOrDefault(data => data.level == level);
        }
    }
}
