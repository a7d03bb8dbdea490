/*
 * Runs a paged level selector. Start aligns the pages, builds each page's contents, works out the
 * furthest selectable level and stage from saved progress, fills the visible page, and wires the
 * arrow buttons and horizontal flicks to MoveNext. MoveNext cycles only through unlocked levels,
 * fills the page about to slide in, then asks MovePageView to animate. Requests made while a page
 * animation is running are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;
using TouchScript.Gestures;

namespace TelvaBex.KataKoto
{
    public class ChallengeLevelSelectView : MonoBehaviour
    {
        [SerializeField]
        MovePageView movePageView;

        [SerializeField]
        Button rightArrow;

        [SerializeField]
        Button leftArrow;

        [SerializeField]
        SimpleSoundPlayer soundPlayer;

        /// <summary>
        /// Zero-based index of the level on screen, wrapped within 0 to selectableLevel - 1.
        /// </summary>
        int currentIndex = 0;

        /// <summary>
        /// Highest unlocked level (one-based) and the stage reached within it.
        /// </summary>
        int selectableLevel;
        int selectableStage;

        List<StageSelectView> viewList = new List<StageSelectView>();


        public void MoveNext(int sign)
        {
            if (movePageView.IsOnAnimation)
            {
                return;
            }

            int index = movePageView.CurrentIndex;
            // MovePageView.Move(-sign) below brings in the page at index - sign; adding Count
            // before the modulo keeps the result non-negative when sign is 1 at index 0.
            int nextIndex = (index - sign + viewList.Count) % viewList.Count; // 負の剰余の結果が負になるので、返還時に補正する
            var nextPage = viewList[nextIndex];

            // Wraps across unlocked levels only; for example, with selectableLevel 3, currentIndex
            // 0 and sign -1, (0 - 1 + 3) % 3 gives 2.
            currentIndex = (currentIndex + sign + selectableLevel) % selectableLevel;
            var data = SingletonMonoBehaviour<StageDataHolder>.Instance.StageLevelDataArray[currentIndex];
            // Earlier levels list all their stages, while the highest unlocked level lists only up
            // to selectableStage.
            int stageCount = data.level != selectableLevel ? data.stageDataArray.Length : selectableStage;
            nextPage.SetData(data, stageCount);
            nextPage.InitScrollPos();
            movePageView.Move(-sign);
        }

        void Start()
        {
            movePageView.Alignment();

            var array = movePageView.Contents;
            for (int i = 0; i < array.Length; i++)
            {
                var item = array[i].GetComponent<StageSelectView>();
                item.CreateContents();
                viewList.Add(item);
            }

            int currentLevel = SingletonMonoBehaviour<GameData>.Instance.CurrentLevel;
            int currentStage = SingletonMonoBehaviour<GameData>.Instance.CurrentStage;

            bool isCleared = SingletonMonoBehaviour<ScoreDataHolder>.Instance.IsCleared(currentLevel, currentStage);
            bool existsNextStage = SingletonMonoBehaviour<StageDataHolder>.Instance.IsExistsNextStage(currentLevel, currentStage);
            bool existsNextLevel = SingletonMonoBehaviour<StageDataHolder>.Instance.IsExistsNextLevel(currentLevel);

            // 現在のステージがクリア済み・次のステージがない・次のレベルがある
            if (isCleared && !existsNextStage && existsNextLevel)
            {
                currentLevel++; // → レベルを1つ繰り上げ
                currentStage = 1;
            }

            // Converts the one-based level into the zero-based array index.
            currentIndex = currentLevel - 1;
            selectableLevel = currentLevel;
            selectableStage = currentStage;

            var contentsData = SingletonMonoBehaviour<StageDataHolder>.Instance.StageLevelDataArray[currentIndex];
            int index = movePageView.CurrentIndex;
            viewList[index].SetData(contentsData, currentStage);

            // With only level 1 unlocked there is nothing to cycle to, so the arrows are hidden
            // and flicks are filtered out.
            bool isButtonActive = selectableLevel > 1;
            rightArrow.gameObject.SetActive(isButtonActive);
            leftArrow.gameObject.SetActive(isButtonActive);

            rightArrow.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    MoveNext(1);
                    soundPlayer.PlayEnterSE();
                })
                .AddTo(this);

            leftArrow.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    MoveNext(-1);
                    soundPlayer.PlayEnterSE();
                })
                .AddTo(this);

            GetComponent<InputGesture>().OnFlickedAsObservable()
                .Where(_ => isButtonActive)
                .Subscribe(e =>
                {
                    var flick = e.Sender as FlickGesture;
                    if (flick == null) { return; }
                    // Only flicks that have ended count, so one gesture moves one page.
                    if (flick.State != Gesture.GestureState.Ended) { return; }
                    var flickVec = flick.ScreenFlickVector;

                    if (!InputGesture.IsHorizontalFlick(flickVec)) { return; }

                    // A rightward flick gives sign -1, the same as the left arrow.
                    int sign = flickVec.x >= 0f ? -1 : 1;
                    MoveNext(sign);

                    soundPlayer.PlayEnterSE();
                }).AddTo(this);
        }
    }
}
