/*
 * A data asset listing stage structures, with no lookup of its own.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/StageStructureDataList")]
    public class StageStructureDataList : ScriptableObject
    {
        public StageStructureData[] list;
    }
}
