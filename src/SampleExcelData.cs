/*
 * An importable asset row holding one value of each basic type: string, integer, float and
 * boolean.
 */
using UnityEngine;

namespace TelvaBex
{
    [CreateAssetMenu(menuName = "TelvaBex/Data/SampleExcelData")]
    public class SampleExcelData : ImportableObjectBase
    {
        public string stringValue = string.Empty;

        public int integerValue;

        public float floatValue;

        public bool booleanValue;
    }
}
