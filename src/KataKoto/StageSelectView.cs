/*
 * Shows the stage list for one challenge level. CreateContents must run once first to create
 * contentsCount tiles. SetData then reuses those tiles for whichever level is shown. It hides
 * tiles beyond the level's stage count, locks tiles at or after selectableCount, fills evaluation
 * flags and icons from high scores, and loads a color or gray thumbnail from Resources. Click
 * subscriptions are collected in disposables and cleared on each SetData call and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class StageSelectView : MonoBehaviour
    {
        [SerializeField]
        private Text levelHeader = default;
        [SerializeField]
        private StageSelectButton stageSelectPrefab = default;
        [SerializeField]
        private RectTransform contentsParent = default;
        [SerializeField]
        private SceneList gameScene = default;
        /// <summary>
        /// Caps the number of stages shown. Entries in stageDataArray beyond this count are never
        /// displayed. SetData indexes buttonList up to this count, so CreateContents must have run
        /// before it.
        /// </summary>
        [SerializeField]
        private int contentsCount = 10;
        private readonly static string ThumbnailDir = "Sprites/StageThumbnail/";
        /// <summary>
        /// For stage data named "abc", this gives "Sprites/StageThumbnail/abc_c" for the color
        /// image. The gray format gives the same path without the "_c" suffix.
        /// </summary>
        private readonly static string ColorThumbnailPathFormat = "{0}{1}_c";
        private readonly static string GrayThumbnailPathFormat = "{0}{1}";
        private List<StageSelectButton> buttonList = new List<StageSelectButton>();
        private CompositeDisposable disposables = new CompositeDisposable();

        // 初回のみの処理
        public void CreateContents()
        {
            for (int i = 0; i < contentsCount; i++)
            {
                var selectButton = Instantiate(stageSelectPrefab, contentsParent);
                selectButton.StageHeader.text = string.Format("STAGE {0}", i + 1);
                buttonList.Add(selectButton);
            }
        }

        public void InitScrollPos()
        {
            contentsParent.localPosition = Vector3.zero;
        }

        public void SetData(StageLevelData levelData, int selectableCount)
        {
            // Drops the previous level's click handlers. Without this, each SetData call would add
            // another handler to the reused buttons, and one click would start a scene change once
            // for every level set so far.
            disposables.Clear();
            int level = levelData.level;
            levelHeader.text = string.Format("LEVEL {0}", level);
            var dataArray = levelData.stageDataArray;
            for (int i = 0; i < contentsCount; i++)
            {
                // For example, a level with 7 stages and contentsCount 10 shows tiles 0–6 and
                // hides tiles 7–9.
                bool isAvailable = dataArray.Length > i;
                buttonList[i].gameObject.SetActive(isAvailable);
                if (isAvailable == false) { continue; }
                // With selectableCount 3, only indices 0, 1 and 2 (stages 1–3) can be clicked.
                bool isInteractable = i < selectableCount;
                buttonList[i].SetInteractable(isInteractable);
                // Copies i for the closure. A for-loop variable is shared across iterations, so
                // capturing i directly would make every handler see its final value.
                int index = i;
                buttonList[i].SelectButton.OnClickAsObservable().Subscribe(value =>
                {
                    GameData.Instance.PlayGameMode = GameMode.Challenge;
                    GameData.Instance.SelectLevel = level;
                    GameData.Instance.SelectStageIndex = index;
                    SceneSequencer.Instance.StartChangeScene(gameScene);
                }).AddTo(disposables);
                // EvaluationUIを全解禁で初期化
                buttonList[i].EvaluationView.SetAllUnlocked();
                // クリア済み判定
                if (isInteractable)
                {
                    // Stage numbers passed to ScoreDataHolder start at 1, while tile indices start
                    // at 0.
                    int stageNo = i + 1;
                    var hiScoreData = ScoreDataHolder.Instance.GetHiScoreData(level, stageNo);
                    // When no record exists, this branch changes neither the evaluation view nor
                    // the icons, so they keep the state they were given earlier.
                    if (hiScoreData != null)
                    {
                        bool isComplete = hiScoreData.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear);
                        bool isScore = hiScoreData.IsFlagmentUnlocked(ChallengeAchievementOrder.Score);
                        bool isCombo = hiScoreData.IsFlagmentUnlocked(ChallengeAchievementOrder.Combo);
                        // EvaluationUIのセット
                        buttonList[i].EvaluationView.SetContents(ChallengeAchievementOrder.Clear, isComplete);
                        buttonList[i].EvaluationView.SetContents(ChallengeAchievementOrder.Score, isScore);
                        buttonList[i].EvaluationView.SetContents(ChallengeAchievementOrder.Combo, isCombo);
                        // アイコンのオブジェクト切り替え
                        bool isPerfect = hiScoreData.IsAllFlagmentUnlocked();
                        // The clear icon follows the Clear flag, and the complete icon needs every
                        // flag.
                        buttonList[i].ClearIcon.SetActive(isComplete);
                        buttonList[i].CompleteIcon.SetActive(isPerfect);
                    }
                }
                else
                {
                    // Locked tiles always hide both icons, whatever their score data holds.
                    buttonList[i].ClearIcon.SetActive(false);
                    buttonList[i].CompleteIcon.SetActive(false);
                }
                // サムネイルのパスをつくる
                string format = isInteractable ? ColorThumbnailPathFormat : GrayThumbnailPathFormat;
                // {0} receives the thumbnail folder and {1} the stage data's name.
                string path = string.Format(format, ThumbnailDir, dataArray[i].name);
                // Resources.Load returns null when no sprite exists at the path, and that null is
                // then set as the thumbnail.
                Sprite sprite = Resources.Load<Sprite>(path);
                buttonList[i].SetThumbnail(sprite);
            }
        }

        private void OnDestroy()
        {
            // Releases the click subscriptions of the level shown last.
            disposables.Clear();
        }
    }
}
