/*
 * A serializable record of one survival difficulty's best result, storing its stars as bits in an
 * int. Bit i of flagments is set when the achievement whose enum value is i is unlocked.
 * SetFlagment sets or clears one bit, and the single-flag check and the count are delegated to int
 * extension methods.
 */
using System;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// スコア結果
    /// </summary>
    [Serializable]
    public class SurvivalModeScore
    {
        /// <summary>すべてのフラグメントの立て方</summary>
        private static readonly int BitFill = 0b111;

        /// <summary>難易度</summary>
        [SerializeField] private ChallengeLevel level = default;
        /// <summary>ハイスコア</summary>
        [SerializeField] private int hiScore = default;
        /// <summary>クリア階層</summary>
        [SerializeField] private int clearStage = default;
        /// <summary>達成度合（星フラグメント）</summary>
        [SerializeField] private int flagments = default;

        /// <summary>難易度</summary>
        public ChallengeLevel Level { get => level; set => level = value; }
        /// <summary>ハイスコア</summary>
        public int HiScore { get => hiScore; set => hiScore = value; }
        /// <summary>クリア階層</summary>
        public int ClearStage { get => clearStage; set => clearStage = value; }
        /// <summary>達成度合（星フラグメント）</summary>
        public int Flagments { get => flagments; set => flagments = value; }

        /// <summary>
        /// 達成済みフラグを設定
        /// </summary>
        /// <param name="flagmentType">達成条件の種類</param>
        /// <param name="unlocked">達成しているかどうか</param>
        public void SetFlagment(SurvivalAchievementOrder flagmentType, bool unlocked)
        {
            var idx = (int) flagmentType;
            if (unlocked)
            {
                // Enum value 2 sets 0b100. Setting a bit that is already set leaves flagments
                // unchanged.
                flagments |= 0b1 << idx;
            }
            else
            {
                // Clears only that bit and leaves the others as they are.
                flagments &= ~(0b1 << idx);
            }
        }

        /// <summary>
        /// すべて達成済みに設定
        /// </summary>
        public void SetAllUnlocked()
        {
            // Sets the low three bits, 0b111, in one step.
            flagments = BitFill;
        }

        /// <summary>
        /// オールクリアしているか
        /// </summary>
        /// <returns>オールクリアしているかどうか</returns>
        public bool IsAllFlagmentUnlocked()
        {
            // Exact equality: any bit above the low three makes this false even when all three are
            // set.
            return flagments == BitFill;
        }

        /// <summary>
        /// 指定したフラグが達成されているか
        /// </summary>
        /// <param name="flagmentType">チェックするフラグの種類</param>
        /// <returns>達成してるかどうか</returns>
        public bool IsFlagmentUnlocked(SurvivalAchievementOrder flagmentType)
        {
            // The bit position is the enum's integer value, matching SetFlagment.
            return flagments.FlagmentUnlocked((int)flagmentType);
        }

        /// <summary>
        /// 達成したフラグの個数
        /// </summary>
        /// <returns>達成したフラグの個数</returns>
        public int GetUnlockedFlagCount()
        {
            // Delegates to an int extension over the whole flagments value.
            return flagments.Count32bit();
        }
    }
}
