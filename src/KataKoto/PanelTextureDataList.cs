/*
 * A data asset holding the panel texture entries that StyleDataHolder searches by style name.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/PanelTextureDataList")]
    public class PanelTextureDataList : ScriptableObject
    {
        public PanelTextureData[] textureDataList;
    }
}
