/*
 * Lays out three achievement icons from a prefab in Awake, each offset by interval times its index
 * and all starting in the unlocked style. SetContents maps a challenge or survival achievement
 * order to an icon index and switches it between the base and contents styles. SetAllUnlocked
 * returns every icon to the unlocked style.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class EvaluationUI : MonoBehaviour
    {
        [SerializeField]
        IconColorData baseIconData;

        [SerializeField]
        IconColorData contentsIconData;

        [SerializeField]
        IconColorData unlockedIconData;

        [SerializeField]
        GameObject prefab;

        [SerializeField]
        Vector3 interval;

        /// <summary>
        /// Indexed by the integer value of the achievement order enums.
        /// </summary>
        List<Image> contentsList = new List<Image>();

        public void SetContents(ChallengeAchievementOrder order, bool isActive)
        {
            int index = (int)order;
            SetContents(index, isActive);
        }

        public void SetContents(SurvivalAchievementOrder order, bool isActive)
        {
            int index = (int)order;
            SetContents(index, isActive);
        }

        public void SetAllUnlocked()
        {
            for (int i = 0; i < contentsList.Count; i++)
            {
                contentsList[i].sprite = unlockedIconData.icon;
                contentsList[i].color = unlockedIconData.color;
            }
        }

        void Awake()
        {
            CreateBaseIcons(3);
        }

        void SetContents(int idx, bool isActive)
        {
            // Indices beyond the created icons are ignored; for example, value 3 with three icons
            // does nothing.
            if (idx >= contentsList.Count) { return; }

            // Active uses the contents style; inactive uses the base style.
            var data = isActive ? contentsIconData : baseIconData;
            contentsList[idx].sprite = data.icon;
            contentsList[idx].color = data.color;
        }

        void CreateBaseIcons(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var icon = Instantiate(prefab, transform);
                // Offsets add up by index; for example, an interval of (50,0,0) places icons at 0,
                // 50 and 100.
                icon.transform.localPosition += interval * i;

                var image = icon.GetComponent<Image>();
                {
                    image.sprite = unlockedIconData.icon;
                    image.color = unlockedIconData.color;
                }

                contentsList.Add(image);
            }
        }
    }
}
