/*
 * Returns the bonus time for reaching a combo count. It uses exact table entries up to a cap and a
 * fixed interval rule past it.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/ComboTimeData")]
    public class ComboTimeData : ScriptableObject
    {
        [Serializable]
        public class BindData
        {
            public int comboCount;
            public int time;
        }

        [SerializeField]
        BindData[] bindDataArray = default;

        [SerializeField, Header("設定している最大コンボ数")]
        int limitMaxCombo = 60;

        [SerializeField, Header("上限コンボ数を超えた時のタイム加算インターバル")]
        int limitComboInterval = 5;

        [SerializeField, Header("上限コンボ数を超えた時の加算タイム")]
        int limitComboAdditionalTime = 10;

        /// <summary>
        /// コンボ数から加算時間を取得
        /// </summary>
        public int GetComboTime(int combo)
        {
            // Combos below the first entry's count give 0. This line needs the array to be
            // non-empty.
            if (bindDataArray[0].comboCount > combo) return 0;

            // 上限を超えるコンボなら特別計算
            if (combo > limitMaxCombo)
            {
                // With the defaults, combos 65, 70, 75 and so on give 10, while 61 to 64 give 0.
                // Combo 60 itself still goes to the table.
                bool isInterval = combo % limitComboInterval == 0;
                return isInterval ? limitComboAdditionalTime : 0;
            }

            // Only an exact match counts, so a combo count with no entry gives 0.
            var bindData = bindDataArray.FirstOrDefault(data => data.comboCount == combo);
            if (bindData != null)
            {
                return bindData.time;
            }

            return 0;
        }
    }
}
