/*
 * A singleton that finds a panel texture entry by exact style name, returning the first match or
 * null when none exists.
 */
using System.Linq;

namespace TelvaBex.KataKoto
{
    public class StyleDataHolder : SingletonMonoBehaviour<StyleDataHolder>
    {
        [UnityEngine.SerializeField]
        PanelTextureDataList styleDataList = default;

        public PanelTextureData GetStyleData(string styleName)
        {
            var styleData = styleDataList.textureDataList.FirstOrDefault(data => data.styleName == styleName);
            return styleData;
        }
    }
}
