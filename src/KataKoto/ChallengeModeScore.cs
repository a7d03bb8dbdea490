/*
 * A serializable record of one challenge-mode stage's progress: level, stage, best score and best
 * combo. It also holds a bit mask of unlocked fragments. SetFlagment sets or clears the bit at the
 * enum's integer position, and the queries compare against that mask or count its bits.
 */
using System;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [Serializable]
    public class ChallengeModeScore
    {
        [SerializeField]
        int level;

        [SerializeField]
        int stage;

        [SerializeField]
        int hiScore;

        [SerializeField]
        int maxCombo;

        /// <summary>
        /// Bit n set means the fragment whose enum value is n is unlocked. For example, unlocking
        /// values 0 and 2 gives 5.
        /// </summary>
        [SerializeField]
        int flagments;

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public int Stage
        {
            get { return stage; }
            set { stage = value; }
        }

        public int HiScore
        {
            get { return hiScore; }
            set { hiScore = value; }
        }

        public int MaxCombo
        {
            get { return maxCombo; }
            set { maxCombo = value; }
        }

        public int Flagments
        {
            get { return flagments; }
            set { flagments = value; }
        }

        /// <summary>
        /// フラグメントの解放状態を設定する
        /// </summary>
        public void SetFlagment(ChallengeAchievementOrder flagmentType, bool unlocked)
        {
            if (unlocked)
            {
                // OR sets this one bit and leaves the others, so unlocking the same fragment twice
                // leaves the mask unchanged.
                flagments |= (1 << (int)flagmentType);
            }
            else
            {
                // AND with the inverted bit clears only that position. For example, clearing value
                // 1 from 7 leaves 5.
                flagments &= ~(1 << (int)flagmentType);
            }
        }

        /// <summary>
        /// 全フラグメントが解放されているかどうか
        /// </summary>
        public bool IsAllFlagmentUnlocked()
        {
            // Exact equality, so this is true only when bits 0 to 2 are set and no higher bit is.
            return flagments == BitFill;
        }

        /// <summary>
        /// 全フラグメントを解放する
        /// </summary>
        public void SetAllUnlocked()
        {
            flagments = BitFill;
        }

        static readonly int BitFill = 7; // すべてのフラグが解放されている時の値

        /// <summary>
        /// 指定のフラグメントが解放されているかどうか
        /// </summary>
        public bool IsFlagmentUnlocked(ChallengeAchievementOrder flagmentType)
        {
            return FlagmentUtility.FlagmentUnlocked(flagments, (int)flagmentType);
        }

        /// <summary>
        /// 解放されているフラグメントの数を取得
        /// </summary>
        public int GetUnlockedFlagCount()
        {
            return FlagmentUtility.Count32bit(flagments);
        }
    }
}
