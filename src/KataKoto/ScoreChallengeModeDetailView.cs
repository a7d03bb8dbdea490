/*
 * Detail screen for the level stored in GameData.SelectLevel. It shows the level's total high
 * score and the stars earned out of three per stage, then creates one row per stage with its high
 * score, max combo and three achievement marks. A row's detail button opens the front panel with
 * that stage's star requirements and plays a sound. If no StageLevelData matches the level, only
 * the header is filled.
 */
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class ScoreChallengeModeDetailView : MonoBehaviour
    {
        [SerializeField]
        private Text totalScoreView;

        [SerializeField]
        private Text levelHeader;

        [SerializeField]
        private Text starCounter;

        [SerializeField]
        private ScoreChallengeModeContents prefab;

        [SerializeField]
        private Transform contentsParent;

        [SerializeField]
        private GameObject frontPanel;

        [SerializeField]
        private StarRequirementView requirementView;

        [SerializeField]
        private SimpleSoundPlayer soundPlayer;

        private void Start()
        {
            int level = GameData.Instance.SelectLevel;
            levelHeader.text = string.Format("LEVEL {0}", level);

            StageLevelData[] array = StageDataHolder.Instance.StageLevelDataArray;

            StageLevelData data = array.FirstOrDefault(levelData => levelData.level == level);

            if (data == null)
            {
                return;
            }

            int totalScore = ScoreDataHolder.Instance.GetChallengeTotalHiScore(level);
            totalScoreView.text = string.Format("{0}", totalScore);

            int achieveCount = ScoreDataHolder.Instance.GetAchievedStarCount(level);
            // Three stars per stage, so a level with 5 stages has a maximum of 15.
            int starMax = data.stageDataArray.Length * 3;
            starCounter.text = string.Format("{0} / {1}", achieveCount, starMax);

            for (int i = 0; i < data.stageDataArray.Length; i++)
            {
                // Stages are one-based in score lookups and labels, so array index 0 is stage 1.
                var stage = i + 1;

                var score = ScoreDataHolder.Instance.GetHiScoreData(level, stage);

                int hiScore = score.HiScore;
                int maxCombo = score.MaxCombo;

                var contents = Instantiate(prefab, contentsParent);
                contents.SetStage(stage);
                contents.SetHiScore(hiScore);
                contents.SetMaxCombo(maxCombo);

                var isClear = score.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear);
                var isScore = score.IsFlagmentUnlocked(ChallengeAchievementOrder.Score);
                var isCombo = score.IsFlagmentUnlocked(ChallengeAchievementOrder.Combo);

                contents.EvaluationView.SetContents(ChallengeAchievementOrder.Clear, isClear);
                contents.EvaluationView.SetContents(ChallengeAchievementOrder.Score, isScore);
                contents.EvaluationView.SetContents(ChallengeAchievementOrder.Combo, isCombo);

                // Perfect needs every achievement flag, while the complete icon needs only the
                // Clear flag.
                var isPerfect = score.IsAllFlagmentUnlocked();

                contents.CompleteIcon.SetActive(isClear);
                contents.PerfectIcon.SetActive(isPerfect);

                //詳細ボタン
                contents.DetailButton.OnClickAsObservable()
                    .Subscribe(_ =>
                    {
                        // stage is declared inside the loop, so each button's handler keeps its
                        // own stage number.
                        frontPanel.SetActive(true);
                        requirementView.SetAchieveData(level, stage);

                        soundPlayer.PlayEnterSE();
                    })
                    .AddTo(this);
            }
        }
    }
}
