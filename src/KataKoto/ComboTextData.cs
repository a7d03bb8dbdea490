/*
 * Maps a combo count to display text using inspector entries that are searched in array order.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/ComboTextData")]
    public class ComboTextData : ScriptableObject
    {
        [Serializable]
        public class BindData
        {
            public int comboCount;
            public string text;
        }

        [SerializeField]
        BindData[] bindDataArray = default;

        public string GetComboText(int combo)
        {
            if (bindDataArray[0].comboCount > combo) return String.Empty;

            // Picks the first entry whose count is at least the combo. With entries 5, 10 and 20,
            // combo 7 gives the text for 10, combo 25 falls through to the last entry, and combo 3
            // returned empty above.
            var bindData = bindDataArray.FirstOrDefault(data => data.comboCount >= combo);
            if (bindData == null)
            {
                return bindDataArray.Last().text;
            }

            return bindData.text;
        }
    }
}
