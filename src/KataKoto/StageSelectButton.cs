/*
 * One stage tile in the stage list. It exposes its header, button, evaluation view and icons so
 * the list builder can fill them, and it switches the tile between a selectable look and a locked
 * look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class StageSelectButton : MonoBehaviour
    {
        [SerializeField]
        private Text stageHeader = default;
        [SerializeField]
        private Button button = default;
        [SerializeField]
        private Image stageThumbnail = default;
        [SerializeField]
        private EvaluationUI evaluationView = default;
        [SerializeField]
        private GameObject clearIcon = default;
        [SerializeField]
        private GameObject completeIcon = default;
        [SerializeField]
        private Sprite activeSprite = default;
        [SerializeField]
        private Sprite deactiveSprite = default;
        /// <summary>
        /// Used as the thumbnail tint on selectable tiles. White leaves the sprite's colors
        /// unchanged.
        /// </summary>
        [SerializeField]
        private Color thumbnailColor = Color.white;
        /// <summary>
        /// Used as the tint on locked tiles, which darkens the thumbnail.
        /// </summary>
        [SerializeField]
        private Color thumbnailGrayColor = Color.gray;

        public Text StageHeader
        {
            get { return stageHeader; }
        }

        public Button SelectButton
        {
            get { return button; }
        }

        public EvaluationUI EvaluationView
        {
            get { return evaluationView; }
        }

        public GameObject ClearIcon
        {
            get { return clearIcon; }
        }

        public GameObject CompleteIcon
        {
            get { return completeIcon; }
        }

        public void SetThumbnail(Sprite sprite)
        {
            stageThumbnail.sprite = sprite;
        }

        /// <summary>
        /// Changes three things together: whether the button can be clicked, the button sprite and
        /// the thumbnail tint. Calling it with false locks the tile both in function and in
        /// appearance.
        /// </summary>
        public void SetInteractable(bool isInteractable)
        {
            button.interactable = isInteractable;
            button.image.sprite = isInteractable ? activeSprite : deactiveSprite;
            stageThumbnail.color = isInteractable ? thumbnailColor : thumbnailGrayColor;
        }
    }
}
