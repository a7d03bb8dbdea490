/*
 * One imported row holding a score border and a combo border for a single level and stage pair.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "TelvaBex/KataKoto/Data/ChallengeModeStarAchieveData")]
    public class ChallengeModeStarAchieveData : ImportableObjectBase
    {
        public int level;
        public int stage;
        public int borderScore;
        public int borderCombo;
    }
}
