/*
 * One imported row carrying a single message string, empty by default.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "TelvaBex/KataKoto/Data/MenuMsgTextData")]
    public class MenuMsgTextData : ImportableObjectBase
    {
        public string msg = string.Empty;
    }
}
