/*
 * One imported row holding three clear borders for a single survival ChallengeLevel.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "TelvaBex/KataKoto/Data/SurvivalModeStarAchieveData")]
    public class SurvivalModeStarAchieveData : ImportableObjectBase
    {
        public ChallengeLevel level;
        public int firstClearBorder;
        public int secondClearBorder;
        public int completeClearBorder;
    }
}
