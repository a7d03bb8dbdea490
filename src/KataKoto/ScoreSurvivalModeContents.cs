/*
 * One row in the survival score list: sets the mode label, high score and cleared stage count as
 * text, toggles the complete and perfect icons, and exposes the evaluation view and detail button
 * for the caller to fill and subscribe.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class ScoreSurvivalModeContents : MonoBehaviour
    {
        [SerializeField]
        private Text modeHeader;

        [SerializeField]
        private Text hiScoreContens;

        [SerializeField]
        private Text clearStageContents;

        [SerializeField]
        private GameObject completeIcon;

        [SerializeField]
        private GameObject perfectIcon;

        [SerializeField]
        private Button button;

        [SerializeField]
        private EvaluationUI evaluationView;

        public EvaluationUI EvaluationView
        {
            get
            {
                return evaluationView;
            }
        }

        public Button DetailButton
        {
            get
            {
                return button;
            }
        }

        /// <summary>
        /// The mode string is shown exactly as given.
        /// </summary>
        public void SetMode(string mode)
        {
            modeHeader.text = mode;
        }

        public void SetScore(int score)
        {
            hiScoreContens.text = string.Format("{0}", score);
        }

        public void SetClearStage(int count)
        {
            clearStageContents.text = string.Format("{0}", count);
        }

        /// <summary>
        /// Each icon is a separate SetActive toggle, so the caller decides both; nothing here ties
        /// perfect to complete.
        /// </summary>
        public void SetIsComplete(bool isCompleted)
        {
            completeIcon.SetActive(isCompleted);
        }

        public void SetIsPerfect(bool isPerfect)
        {
            perfectIcon.SetActive(isPerfect);
        }
    }
}
