/*
 * One entry in the background-style list. Initialize compares the current star count with the
 * style's unlock count. An unlocked style shows its texture and a toggle. A locked style shows the
 * locked icon and the number of stars it needs. Turning the toggle on saves the style to GameData
 * and plays a sound, and clicking the entry's button when it is unlocked turns the toggle on.
 * Initialize is meant to run once for each instance, because every call adds new subscriptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class StyleSettingContents : MonoBehaviour
    {
        [SerializeField]
        private RawImage[] basePanels = default;
        [SerializeField]
        private RawImage[] images = default;
        [SerializeField]
        private PanelData[] panels = default;
        [SerializeField]
        private GameObject unlockStarObj = default;
        [SerializeField]
        private Text numberHeader = default;
        [SerializeField]
        private Text requireStarCounter = default;
        [SerializeField]
        private Toggle toggle = default;
        [SerializeField]
        private Sprite unlockedIcon = default;
        [SerializeField]
        private Button button = default;

        public void Initialize(int number, PanelTextureData data, ToggleGroup toggleGroup)
        {
            // For example, with 5 stars a style needing 5 is unlocked, and with 4 stars it stays
            // locked. The result is computed only here, so stars earned later do not change this
            // entry.
            bool isUnlocked = GameData.Instance.StarCount.Value >= data.unlockCount;
            numberHeader.text = data.styleName;
            SetTexture(data, isUnlocked);
            SetContents(data, isUnlocked);
            toggle.group = toggleGroup;

            // Skip(1) drops the value emitted when the subscription starts, so the initial state
            // neither saves nor plays a sound. Where keeps only the switches to on, because the
            // toggle group also emits false when it turns the other toggles off.
            toggle.OnValueChangedAsObservable().Skip(1).DistinctUntilChanged().Where(value => value).Subscribe(_ =>
            {
                if (!GameData.IsNullInstance)
                {
                    GameData.Instance.SetTextureData(data);
                }
                SEPlayer.Instance.PlayOneShot("se004");
            }).AddTo(this);

            // Uses the isUnlocked value captured at Initialize, so clicks on a locked entry do
            // nothing.
            button.OnClickAsObservable().Where(_ => isUnlocked).Subscribe(_ =>
            {
                toggle.isOn = true;
            }).AddTo(this);
        }

        private void SetContents(PanelTextureData data, bool isUnlocked)
        {
            // 解禁済みならトグルを追加
            bool isActive = GameData.Instance.SelectedTextureData.Value == data;
            // A locked entry shows the star requirement and hides its toggle.
            unlockStarObj.SetActive(!isUnlocked);
            toggle.gameObject.SetActive(isUnlocked);
            // Runs before Initialize subscribes to the toggle, so marking the current style as on
            // here does not save it again or play a sound.
            toggle.isOn = isActive;
            if (!isUnlocked)
            {
                // For example, an unlock count of 3 shows "×3".
                requireStarCounter.text = string.Format("×{0}", data.unlockCount);
            }
        }

        private void SetTexture(PanelTextureData data, bool isUnlocked)
        {
            // A locked entry shows the texture of the unlockedIcon sprite instead of the style. An
            // image with a null texture is hidden.
            Texture tex = isUnlocked ? data.texture : unlockedIcon.texture;
            // Loops over images, so basePanels and panels need at least as many entries.
            for (int i = 0; i < images.Length; i++)
            {
                basePanels[i].enabled = isUnlocked;
                basePanels[i].color = isUnlocked ? panels[i].color : Color.white;
                images[i].enabled = tex != null;
                images[i].texture = tex;
            }
        }
    }
}
