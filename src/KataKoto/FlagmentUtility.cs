/*
 * Reads bits of the star flag integer and counts the bits that are set.
 */
namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 星フラグメント（ビットフラグ）の操作
    /// </summary>
    public static class FlagmentUtility
    {
        /// <summary>
        /// Whether bit index is set; index 2 tests 0b100.
        /// </summary>
        public static bool FlagmentUnlocked(this int flagments, int index)
        {
            // For example, flagments 0b101 with index 1 tests 0b010, which gives false.
            return (flagments & (0b1 << index)) != 0;
        }

        /// <summary>
        /// 立っているビットの数
        /// </summary>
        public static int Count32bit(this int value)
        {
            // Casting to uint makes the shifts below logical, so a set sign bit still counts as
            // one.
            uint bits = (uint)value;
            // Adds neighbouring bit groups in parallel, widening them at each step: 1, 2, 4, 8,
            // then 16 bits. For example, 0b1011 ends with the sum 3.
            bits = (bits & 0x55555555) + ((bits >> 1) & 0x55555555);
            bits = (bits & 0x33333333) + ((bits >> 2) & 0x33333333);
            bits = (bits & 0x0f0f0f0f) + ((bits >> 4) & 0x0f0f0f0f);
            bits = (bits & 0x00ff00ff) + ((bits >> 8) & 0x00ff00ff);
            return (int)((bits & 0x0000ffff) + (bits >> 16));
        }
    }
}
