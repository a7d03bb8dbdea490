/*
 * Spawns one effect prefab under this object for each combo step. It tints the prefab's
 * SpriteRenderer from a color table that cycles with the combo count.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class ComboEffectCreator : MonoBehaviour
    {
        [SerializeField]
        GameObject effectPrefab;

        [SerializeField]
        Color[] comboColors;

        public void CreateEffect(int combo)
        {
            // Zero or negative combos create nothing, which also keeps the index below
            // non-negative.
            if (combo <= 0) return;

            var obj = Instantiate(effectPrefab, transform);
            var color = ComboCountToColor(combo);
            obj.GetComponent<SpriteRenderer>().color = color;
        }

        Color ComboCountToColor(int combo)
        {
            // Combo 1 maps to index 0. The table wraps, so with 3 colors combo 4 uses index 0
            // again.
            int index = (combo - 1) % comboColors.Length;
            return comboColors[index];
        }
    }
}
