/*
 * A data asset pairing one sprite with one color.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/IconColorData")]
    public class IconColorData : ScriptableObject
    {
        public Sprite icon;
        public Color color;
    }
}
