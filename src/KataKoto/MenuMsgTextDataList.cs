/*
 * An importable list asset of message rows that adds no members of its own.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "TelvaBex/KataKoto/Data/MenuMsgTextDataList")]
    public class MenuMsgTextDataList : ImportableObjectList<MenuMsgTextData>
    {
    }
}
