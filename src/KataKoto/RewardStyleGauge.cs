/*
 * Progress gauge toward unlocking panel styles with stars. Styles with a positive unlockCount are
 * grouped in windows of contentsCount. CreateView builds markers for the window that holds the
 * next locked style and places each along the gauge by its unlock count. UpdatePoint tweens the
 * fill to a new count, then swaps icons and opens an unlock dialog for each marker crossed.
 * contentsList and currentDataList are filled and cleared together, so the same index refers to
 * the same style in both.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class RewardStyleGauge : MonoBehaviour
    {
        [SerializeField]
        private int contentsCount = 3;

        [SerializeField]
        private PanelTextureDataList textureDataList;

        [SerializeField]
        private Transform pointsParent;

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private Image gauge;

        [SerializeField]
        private IconColorData presentIconData;

        [SerializeField]
        private GameObject unlockDialog;

        private static readonly string StyleSettingSceneName = "StyleSetting";
        private static readonly float GaugeAnimDuration = 0.4f;
        private static readonly float GaugeAnimDelay = 0.2f;

        private List<RewardStyleContents> contentsList = new List<RewardStyleContents>();
        private List<PanelTextureData> currentDataList = new List<PanelTextureData>();

        /// <summary>
        /// startStar and endStar bound the current window and currentStar is the last count shown;
        /// CreateView sets all three and UpdatePoint reads them.
        /// </summary>
        private int startStar;
        private int endStar;
        private int currentStar;

        /// <summary>
        /// Returns at once if the count is unchanged; otherwise the coroutine ends only after the
        /// fill tween and any unlock dialogs have run.
        /// </summary>
        public IEnumerator UpdatePoint(int starCount)
        {
            if (currentStar == starCount)
            {
                yield break;
            }

            var prevStar = currentStar;
            currentStar = starCount;

            bool isAnimationCompleted = false;

            //変化後の位置
            var current = Mathf.InverseLerp(startStar, endStar, currentStar);

            // The fill stays relative to the window built by CreateView, and InverseLerp clamps to
            // 0..1, so counts past endStar fill the gauge without rebuilding the markers.
            DOTween.To(() => gauge.fillAmount, (amount) => gauge.fillAmount=amount, current, GaugeAnimDuration)
                .SetDelay(GaugeAnimDelay)
                .OnComplete(() =>
                {
                    for(int i=0; i<currentDataList.Count; i++)
                    {
                        var data = currentDataList[i];
                        // A marker unlocks only when this update crosses its threshold: prevStar
                        // 4, currentStar 6 and unlockCount 5 pass, but a later update from 6 to 8
                        // skips it.
                        if(data.unlockCount > prevStar && currentStar >= data.unlockCount)
                        {
                            UnlockTextureAnimation(contentsList[i]);
                        }
                    }
                    isAnimationCompleted = true;
                });

            yield return new WaitUntil(() => isAnimationCompleted);
        }

        public void CreateView(int starCount)
        {
            ClearContents();

            currentStar = starCount;
            UpdateContents(currentStar);
        }

        private void UnlockTextureAnimation(RewardStyleContents contents)
        {
            // The marker's position in contentsList gives the matching data in currentDataList.
            var index = contentsList.IndexOf(contents);
            var data = currentDataList[index];
            contents.SetIcon(data.texture, true);

            var element = new StyleDialogElement();
            element.header = "STYLE UNLOCKED!";
            element.contents = data.styleName;
            element.textureData = data;
            // OK closes every dialog and pushes the style setting scene; any other result does
            // nothing here.
            element.callback = (DialogElement.Result result) =>
            {
                if(result == DialogElement.Result.OK)
                {
                    DialogManager.Instance.DestroyAllDialog();
                    CustomSceneSequencer.Instance.PushScene(StyleSettingSceneName);
                }
            };

            DialogManager.Instance.CreateDialog(unlockDialog, element);
        }

        private void UpdateContents(int starCount)
        {
            var availableList = textureDataList.textureDataList.Where(data => data.unlockCount > 0).ToArray();

            // If no style is still locked, the last index is kept so the final window is shown.
            int currentIndex = availableList.Length - 1;

            for (int i = 0; i < availableList.Length; i++)
            {
                if (availableList[i].unlockCount > starCount)
                {
                    currentIndex = i;
                    break;
                }
            }

            // Integer division rounds down to the start of the window: contentsCount 3 and
            // currentIndex 4 give startIndex 3.
            int startIndex = currentIndex / contentsCount * contentsCount;
            int startPoint = startIndex - 1;
            // With unlock counts 5, 10, 15, 20, 25, 30, 35 and startIndex 3, startStar is 15 (the
            // style before the window) and endStar is 35 (the first style of the next window). The
            // first window starts at 0, and the last ends at the final style's count.
            startStar = startPoint >= 0 ? availableList[startPoint].unlockCount : 0;
            int endPoint = startIndex + contentsCount;
            endStar = endPoint >= availableList.Length ? availableList.Last().unlockCount : availableList[endPoint].unlockCount;

            gauge.fillAmount = Mathf.InverseLerp(startStar, endStar, starCount);

            float gaugeSize = gauge.rectTransform.sizeDelta.x;
            // X is measured from the gauge centre, so t = 0 maps to the left edge; in the example
            // above, the marker for 20 sits at t = 0.25.
            float startPosX = -(gaugeSize / 2f);

            for (int i = 0; i < contentsCount; i++)
            {
                int index = startIndex + i;
                if (index >= availableList.Length) break;

                var data = availableList[index];
                var star = data.unlockCount;
                bool isUnlocked = starCount >= star;

                // Locked markers show the present icon instead of the style's texture.
                var texture = isUnlocked ? data.texture : presentIconData.icon.texture;

                float t = Mathf.InverseLerp(startStar, endStar, star);
                var obj = Instantiate(prefab, pointsParent);
                var localPos = obj.transform.localPosition;
                localPos.x = startPosX + gaugeSize * t;
                obj.transform.localPosition = localPos;

                var contents = obj.GetComponent<RewardStyleContents>();
                contents.SetIcon(texture, isUnlocked);
                contents.SetCount(star);
                contentsList.Add(contents);
                currentDataList.Add(availableList[index]);
            }
        }

        private void ClearContents()
        {
            // Destroys every marker and empties both lists together so their indexes stay matched.
            for (int i = contentsList.Count - 1; i >= 0; --i)
            {
                Destroy(contentsList[i].gameObject);
            }
            contentsList.Clear();

            currentDataList.Clear();
        }
    }
}
