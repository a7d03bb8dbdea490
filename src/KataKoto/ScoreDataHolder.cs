/*
 * Holds hi-score records for every challenge stage and for three survival levels, along with the
 * star-achievement and mode-unlock data assets. LoadSaveData first rebuilds zeroed records from
 * the stage layout in StageDataHolder, then copies saved values onto the records that match. Saved
 * entries with no matching record are skipped. The query methods find records by level and stage
 * and add up scores or unlocked flags.
 */
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class ScoreDataHolder : SingletonMonoBehaviour<ScoreDataHolder>
    {
        /// <summary>
        /// These arrays are shown in the inspector for inspection, but InitHiScoreData replaces
        /// both on every LoadSaveData.
        /// </summary>
        [Header("Debug")]
        [SerializeField]
        private ChallengeModeScore[] challengeModeScores; // Hiスコアを保持する場所

        [Header("Debug")]
        [SerializeField]
        private SurvivalModeScore[] survivalModeScores; // Hiスコアを保持する場所

        [SerializeField]
        private ChallengeModeStarAchieveDataList challengeStarAchieveDataList;
        public ChallengeModeScore[] ChallengeModeScores { get => challengeModeScores; }

        [SerializeField]
        private SurvivalModeStarAchieveDataList survivalStarAchieveDataList;
        public SurvivalModeScore[] SurvivalModeScores { get => survivalModeScores; }

        [SerializeField]
        private ModeUnlockData modeUnlockData;

        public ChallengeModeStarAchieveDataList ChallengeStarAchieveData
        {
            get => challengeStarAchieveDataList;
        }

        public SurvivalModeStarAchieveDataList SurvivalStarAchieveData
        {
            get => survivalStarAchieveDataList;
        }


        public ModeUnlockData SurvivalModeUnlockData => modeUnlockData;

        public bool IsCleared(int level, int stage)
        {
            // A stage with no record counts as not cleared.
            var score = GetHiScoreData(level, stage);
            if(score == null)
            {
                return false;
            }
            return score.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear);
        }

        public bool IsUnlocked(ChallengeLevel level) {
            // A survival level counts as unlocked once the challenge stage named for it in the
            // unlock data has its Clear flag.
            var check = SurvivalModeUnlockData.GetData(level);
            return IsCleared(check.level, check.stage);
        }

        /// <summary>
        /// Hiスコアを取得する
        /// </summary>
        public ChallengeModeScore GetHiScoreData(int level, int stage)
        {
            // This is a linear scan where the first match wins; a level and stage with no record
            // gives null.
            return challengeModeScores
                .Where(data => (data.Level == level && data.Stage == stage))
                .FirstOrDefault();
        }

        public SurvivalModeScore GetHiScoreData(ChallengeLevel level)
        {
            return survivalModeScores
                .Where(data => (data.Level == level))
                .FirstOrDefault();
        }

        /// <summary>
        /// The total is the unlocked flags of every challenge record plus those of every survival
        /// record; GameData shows this as the star count.
        /// </summary>
        public int GetTotalStarCount()
        {
            int totalCount = 0;
            foreach (var score in challengeModeScores)
            {
                totalCount += score.GetUnlockedFlagCount();
            }
            totalCount += GetSurvivalTotalStarCount();
            return totalCount;
        }

        /// <summary>
        /// Only the given level's challenge records are counted; survival stars are not included.
        /// </summary>
        public int GetAchievedStarCount(int level)
        {
            int totalCount = 0;
            foreach (var score in challengeModeScores)
            {
                if (score.Level != level)
                {
                    continue;
                }
                totalCount += score.GetUnlockedFlagCount();
            }
            return totalCount;
        }

        public int GetSurvivalTotalStarCount()
        {
            int totalCount = 0;
            foreach (var score in survivalModeScores)
            {
                totalCount += score.GetUnlockedFlagCount();
            }

            return totalCount;
        }

        /// <summary>
        /// The sum runs in unchecked int arithmetic, like the other totals below.
        /// </summary>
        public int GetChallengeTotalHiScore(int level)
        {
            int total = 0;
            foreach (var score in challengeModeScores)
            {
                if (score.Level != level)
                {
                    continue;
                }
                total += score.HiScore;
            }
            return total;
        }

        public int GetChallengeTotalHiScore()
        {
            int total = 0;
            foreach (var score in challengeModeScores)
            {
                total += score.HiScore;
            }
            return total;
        }

        public int GetSurvivalTotalHiScore()
        {
            int total = 0;
            foreach (var score in survivalModeScores)
            {
                total += score.HiScore;
            }
            return total;
        }

        public void LoadSaveData(ChallengeModeScore[] challengeModeScores, SurvivalModeScore[] survivalModeScores)
        {
            // Reinitialising first means every load starts from zeroed records, and a null array
            // leaves its records at zero.
            InitHiScoreData();
            if (challengeModeScores != null)
            {
                foreach (var saveData in challengeModeScores)
                {
                    // Saved entries are matched by level and stage; a saved stage that has no
                    // record in the current layout is dropped.
                    var score = GetHiScoreData(saveData.Level, saveData.Stage);
                    if (score != null)
                    {
                        score.HiScore = saveData.HiScore;
                        score.MaxCombo = saveData.MaxCombo;
                        score.Flagments = saveData.Flagments;
                    }
                }
            }

            if (survivalModeScores != null)
            {
                foreach (var saveData in survivalModeScores)
                {
                    var score = GetHiScoreData(saveData.Level);
                    if (score != null)
                    {
                        score.HiScore = saveData.HiScore;
                        score.ClearStage = saveData.ClearStage;
                        score.Flagments = saveData.Flagments;
                    }
                }
            }
        }

        /// <summary>
        /// Hiスコアデータの初期化
        /// </summary>
        private void InitHiScoreData()
        {

            // ステージレベルデータ配列の取得
            var stageLevelDataArray = StageDataHolder.Instance.StageLevelDataArray;

            // 総ステージ数を計算
            int totalStageDataCount = 0;
            // The first pass only counts entries to size the array; for example, levels with 10
            // and 12 stages give 22 records.
            for (int i = 0; i < stageLevelDataArray.Length; i++)
            {
                totalStageDataCount += stageLevelDataArray[i].stageDataArray.Length;
            }

            // Hiスコアデータを初期化
            challengeModeScores = new ChallengeModeScore[totalStageDataCount];

            // 総ステージ数分ループして
            int n = 0;
            for (int i = 0; i < stageLevelDataArray.Length; i++)
            {
                int level = stageLevelDataArray[i].level;
                var stageDataArray = stageLevelDataArray[i].stageDataArray;
                for (int j = 0; j < stageDataArray.Length; j++)
                {
                    // Stage numbers are 1-based within each level and come from array position, so
                    // the third entry becomes stage 3.
                    int stage = j + 1;
                    challengeModeScores[n] = new ChallengeModeScore() {
                        Level = level,
                        Stage = stage,
                        HiScore = 0,
                        MaxCombo = 0
                    };
                    n++;
                }
            }

            // サバイバルで使うステージのデータを３つ用意して

            survivalModeScores = new SurvivalModeScore[3];
            for (var i = 0; i < 3; ++i) {
                var level = (ChallengeLevel)i;
                survivalModeScores[i] = new SurvivalModeScore() {
                    Level = level,
                    HiScore = 0,
                    ClearStage = 0
                };
            }

        }
    }
}
