/*
 * Builds the survival-mode select screen with one button for each level, in the order EASY,
 * NORMAL, HARD. For each level it reads the time and stage count from StageDataHolder, and the
 * unlock state, high-score flags and unlock condition from ScoreDataHolder. A locked level hides
 * its evaluation view and shows the condition. A click puts GameData in survival mode at that
 * level, starting from stage index 0, and changes scene.
 */
using UnityEngine;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class SurvivalModeSelectView : MonoBehaviour
    {
        [SerializeField]
        private SceneList gameScene = default;
        [SerializeField]
        private SurvivalModeButton prefab = default;
        [SerializeField]
        private Transform contentsParent = default;
        /// <summary>
        /// For example, a requirement of level 2, stage 5 gives "COMPLETE" followed by a line
        /// "LEVEL 2  STAGE 5", with two spaces before STAGE.
        /// </summary>
        private readonly static string UnlockConditionFormat = "COMPLETE\nLEVEL {0}  STAGE {1}";

        private void Start()
        {
            CreateContents(ChallengeLevel.EASY);
            CreateContents(ChallengeLevel.NORMAL);
            CreateContents(ChallengeLevel.HARD);
        }

        private void CreateContents(ChallengeLevel level)
        {
            var button = Instantiate(prefab, contentsParent);
            string mode = level.ToString();
            var stageData = StageDataHolder.Instance.GetStageData(level);
            int time = stageData.time;
            int stageCount = stageData.stageCount;
            bool isUnlocked = ScoreDataHolder.Instance.IsUnlocked(level);
            // Stays false for locked levels, because their score flags are read only in the
            // unlocked branch below.
            bool isCompleted = false;
            // 条件文
            var unlockData = ScoreDataHolder.Instance.SurvivalModeUnlockData;
            var requireData = unlockData.GetData(level);
            // Built for every level, but it is seen only on locked buttons, where lockedView is
            // shown.
            string unlockConditionText = string.Format(UnlockConditionFormat, requireData.level, requireData.stage);
            
            // 解禁済みの場合はフラグを取得
            if (isUnlocked)
            {
                var scoreData = ScoreDataHolder.Instance.GetHiScoreData(level);
                bool isFirstBorder = scoreData.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearFirstBorder);
                bool isSecondBorder = scoreData.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearSecondBorder);
                // Completion here comes from the ClearAll flag itself.
                isCompleted = scoreData.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearAll);
                button.EvaluationView.SetContents(SurvivalAchievementOrder.ClearFirstBorder, isFirstBorder);
                button.EvaluationView.SetContents(SurvivalAchievementOrder.ClearSecondBorder, isSecondBorder);
                button.EvaluationView.SetContents(SurvivalAchievementOrder.ClearAll, isCompleted);
            }

            // ボタンの初期化
            button.SetModeText(mode);
            button.SetTime(time);
            button.SetStageCount(stageCount);
            button.SetIsCompleted(isCompleted);
            button.SetLockedText(unlockConditionText);
            // Locked levels hide the evaluation view, which keeps whatever state the prefab had.
            button.EvaluationView.gameObject.SetActive(isUnlocked);
            // A locked button cannot be clicked, so the handler below runs only for unlocked
            // levels.
            button.SetInteractable(isUnlocked);
            button.SelectButton.OnClickAsObservable().Subscribe(value =>
            {
                GameData.Instance.PlayGameMode = GameMode.Survival;
                GameData.Instance.PlayChallengeLevel = level;
                // Survival play always starts from the first stage.
                GameData.Instance.SelectStageIndex = 0;
                SceneSequencer.Instance.StartChangeScene(gameScene);
            }).AddTo(this);
        }
    }
}
