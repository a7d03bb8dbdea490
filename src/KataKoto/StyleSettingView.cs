/*
 * Builds the background-style list from textureDataList, creating one prefab for each entry in
 * order. All entries share the ToggleGroup on contentsParent, so only one style toggle can be on.
 * When the back button is clicked, the selected style's name is sent to analytics.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class StyleSettingView : MonoBehaviour
    {
        [SerializeField]
        private PanelTextureDataList textureDataList = default;
        [SerializeField]
        private GameObject prefab = default;
        [SerializeField]
        private Transform contentsParent = default;
        [SerializeField]
        private Button backButton = default;

        private void Start()
        {
            CreateContents();
            backButton.OnClickAsObservable().Subscribe(_ =>
            {
                // ユーザで選んだスタイルを送信
                var style = GameData.Instance.SelectedTextureData.Value;
                // Reads the selection when the click happens, so it reports the last style chosen
                // on this screen.
                AnalyticsTracker.SendSelectedStyle(style.styleName);
            }).AddTo(this);
        }

        private void CreateContents()
        {
            // If contentsParent has no ToggleGroup, this is null and the toggles are not grouped.
            var toggleGroup = contentsParent.gameObject.GetComponent<ToggleGroup>();
            var textureDatas = textureDataList.textureDataList;
            for (int i = 0; i < textureDatas.Length; ++i)
            {
                var tex = textureDatas[i];
                var go = Instantiate(prefab, contentsParent);

                var styleSettingContents = go.GetComponent<StyleSettingContents>();
                int number = i + 1;
                styleSettingContents.Initialize(number, tex, toggleGroup);
            }
        }
    }
}
