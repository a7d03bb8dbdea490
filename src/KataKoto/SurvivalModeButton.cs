/*
 * One survival-mode level button. Its setters fill the mode, time limit, stage count and unlock
 * condition text. SetInteractable switches between the playable look, which shows the time and
 * stage count, and the locked look, which shows lockedView with the unlock condition.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    // サバイバルモード選択画面のボタン単体
    public class SurvivalModeButton : MonoBehaviour
    {
        [SerializeField]
        private Text modeHeader = default;
        [SerializeField]
        private Button selectButton = default;
        [SerializeField]
        private Text timeLimitHeader = default;
        [SerializeField]
        private Text stageCountHeader = default;
        [SerializeField]
        private GameObject completeHeader = default;
        [SerializeField]
        private EvaluationUI evaluationView = default;
        [SerializeField]
        private Sprite activeSprite = default;
        [SerializeField]
        private Sprite deactiveSprite = default;
        [SerializeField]
        private GameObject lockedView = default;
        [SerializeField]
        private Text unlockConditionText = default;

        public Button SelectButton
        {
            get { return selectButton; }
        }

        public EvaluationUI EvaluationView
        {
            get { return evaluationView; }
        }

        // 選択可能かどうかの設定
        public void SetInteractable(bool isInteractable)
        {
            // Locking hides the time limit and stage count headers and shows the locked view in
            // their place. Unlocking does the reverse.
            selectButton.interactable = isInteractable;
            selectButton.image.sprite = isInteractable ? activeSprite : deactiveSprite;
            timeLimitHeader.gameObject.SetActive(isInteractable);
            stageCountHeader.gameObject.SetActive(isInteractable);
            lockedView.SetActive(!isInteractable);
        }

        public void SetLockedText(string contents)
        {
            // This text is visible only while lockedView is shown, that is, when the button is not
            // interactable.
            unlockConditionText.text = contents;
        }

        public void SetModeText(string mode)
        {
            modeHeader.text = mode;
        }

        public void SetTime(int time)
        {
            // For example, 60 gives "TIME LIMIT 60".
            timeLimitHeader.text = string.Format("TIME LIMIT {0}", time);
        }

        public void SetStageCount(int count)
        {
            // For example, 10 gives "STAGE 10".
            stageCountHeader.text = string.Format("STAGE {0}", count);
        }

        // 全訓練完了フラグを立てる
        public void SetIsCompleted(bool isCompleted)
        {
            // Shows or hides the complete header. SetInteractable does not change it.
            completeHeader.SetActive(isCompleted);
        }
    }
}
