/*
 * Builds the survival-mode score screen. It shows the total stars earned against a fixed maximum,
 * then creates one prefab entry for each challenge level, in the order EASY, NORMAL, HARD, so the
 * entries appear in that order under contentsParent. Each entry is filled from that level's
 * high-score data in ScoreDataHolder. Its detail button opens the front panel with that level's
 * star requirements and plays an enter sound. All button subscriptions end when this view is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class ScoreSurvivalModeView : MonoBehaviour
    {
        [SerializeField]
        private ScoreSurvivalModeContents prefab = default;
        [SerializeField]
        private Transform contentsParent = default;
        [SerializeField]
        private Text starCounterView = default;
        [SerializeField]
        private GameObject frontPanel = default;
        [SerializeField]
        private StarRequirementView requirementView = default;
        [SerializeField]
        private SimpleSoundPlayer soundPlayer = default;

        private void Start()
        {
            int starCount = ScoreDataHolder.Instance.GetSurvivalTotalStarCount();
            int maxStarCount = 9;   // 3モード3フラグなので
            // For example, with 4 stars earned the counter reads "4 / 9".
            starCounterView.text = string.Format("{0} / {1}", starCount, maxStarCount);
            CreateContents(ChallengeLevel.EASY);
            CreateContents(ChallengeLevel.NORMAL);
            CreateContents(ChallengeLevel.HARD);
        }

        // ハイスコアデータを初期化
        private void CreateContents(ChallengeLevel level)
        {
            var contents = Instantiate(prefab, contentsParent);
            string mode = level.ToString();
            var data = ScoreDataHolder.Instance.GetHiScoreData(level);
            int score = data.HiScore;
            int stage = data.ClearStage;
            // The first-border flag alone sets both the first evaluation slot and the entry's
            // "complete" state.
            bool isCompleted = data.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearFirstBorder);
            bool isSecondBorder = data.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearSecondBorder);
            // Perfect means every flag is unlocked. It sets the third slot (ClearAll) and the
            // perfect state, rather than the ClearAll flag being read directly.
            bool isPerfect = data.IsAllFlagmentUnlocked();
            // EvaluationUIのセット
            contents.EvaluationView.SetContents(SurvivalAchievementOrder.ClearFirstBorder, isCompleted);
            contents.EvaluationView.SetContents(SurvivalAchievementOrder.ClearSecondBorder, isSecondBorder);
            contents.EvaluationView.SetContents(SurvivalAchievementOrder.ClearAll, isPerfect);
            contents.SetMode(mode);
            contents.SetScore(score);
            contents.SetClearStage(stage);
            contents.SetIsComplete(isCompleted);
            contents.SetIsPerfect(isPerfect);

            // The lambda captures level, so each entry's detail button opens the requirements for
            // its own level. AddTo(this) disposes the subscription together with this view.
            contents.DetailButton.OnClickAsObservable().Subscribe(_ =>
            {
                frontPanel.SetActive(true);
                requirementView.SetAchieveData(level);
                soundPlayer.PlayEnterSE();
            }).AddTo(this);
        }
    }
}
