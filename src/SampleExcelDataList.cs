/*
 * Concrete list asset of SampleExcelData that Unity can create from its menu.
 */
using UnityEngine;

namespace TelvaBex
{
    [CreateAssetMenu( menuName = "TelvaBex/Data/Lists/SampleExcelDataList" )]
    public class SampleExcelDataList : ImportableObjectList<SampleExcelData>
    {
    }
}
