/*
 * Turns a combo count into points. Step n is worth 100 × n × a multiplier that grows with n, and a
 * whole combo scores the sum of its steps.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// スコアの計算（ここだけ呼べば、どこのコンボ数も計算可能なようにしておく）
    /// </summary>
    public class ScoreCalculator
    {
        #region Constant Fields

        /// <summary>スコアの基礎点</summary>
        private static readonly int BaseScore = 100;

        #endregion

        /// <summary>
        /// コンボ数から得点を算出する
        /// </summary>
        /// <param name="combo">コンボ数</param>
        /// <returns>得点</returns>
        public static int CalcScore(int combo)
        {
            var score = 0;
            // Sums steps 1 through combo. Combo 3 gives 100 + 240 + 390 = 730; zero or a negative
            // combo skips the loop and returns 0.
            for (var idx = 1; idx <= combo; idx++)
            {
                score += CalcComboScore(idx);
            }

            return score;
        }

        /// <summary>
        /// 指定したコンボ数での点数を算出する
        /// </summary>
        /// <param name="combo">算出するコンボ数</param>
        /// <returns>指定したコンボ数での点数</returns>
        public static int CalcComboScore(int combo)
        {
            var addition = BaseScore * combo * ComboToMagnifyingPow(combo);
            // The float product is rounded to the nearest int. For example, 100 × 2 × 1.2 becomes
            // 240 even if the float is slightly off.
            return Mathf.RoundToInt(addition);
        }

        /// <summary>
        /// コンボ数に対する倍率を算出
        /// </summary>
        /// <param name="combo">コンボ数</param>
        /// <returns>倍率</returns>
        private static float ComboToMagnifyingPow(int combo)
        {
            // Zero or a negative combo gets a 0 multiplier, so that step scores nothing.
            if (combo <= 0)
            {
                return 0.0f;
            }

            // Combo 1 gets exactly 1.0 instead of the 1.1 the formula below would give.
            if (combo <= 1)
            {
                return 1.0f;
            }

            // From combo 2 the multiplier is 1 + 0.1 × combo: 1.2 at combo 2, 2.0 at combo 10.
            return 1.0f + (combo * 0.1f);
        }
    }
}
