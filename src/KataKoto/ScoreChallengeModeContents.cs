/*
 * One stage row in the challenge score list. It writes the stage number, high score and max combo
 * into its texts. It exposes the evaluation view, the complete and perfect icons and the detail
 * button, so the caller sets them and attaches handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class ScoreChallengeModeContents : MonoBehaviour
    {
        [SerializeField]
        private Text stageHeader;

        [SerializeField]
        private Text hiScoreContents;

        [SerializeField]
        private Text maxComboContents;

        [SerializeField]
        private EvaluationUI evaluationView;

        [SerializeField]
        private GameObject completeIcon;

        [SerializeField]
        private GameObject perfectIcon;

        [SerializeField]
        private Button button;

        /// <summary>
        /// These getters hand out the serialized references themselves, so the detail view toggles
        /// icons and subscribes to the button directly.
        /// </summary>
        public EvaluationUI EvaluationView
        {
            get
            {
                return evaluationView;
            }
        }

        public GameObject CompleteIcon
        {
            get
            {
                return completeIcon;
            }
        }

        public GameObject PerfectIcon
        {
            get
            {
                return perfectIcon;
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
        /// Number 3 shows as "STAGE 3"; the caller passes the one-based stage.
        /// </summary>
        public void SetStage(int number)
        {
            stageHeader.text = string.Format("STAGE {0}", number);
        }

        /// <summary>
        /// Scores and combos are written as plain integers with no padding.
        /// </summary>
        public void SetHiScore(int score)
        {
            hiScoreContents.text = string.Format("{0}", score);
        }

        public void SetMaxCombo(int combo)
        {
            maxComboContents.text = string.Format("{0}", combo);
        }
    }
}
