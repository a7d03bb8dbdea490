/*
 * Adds a helper that picks a random array element.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public static class ArrayExtension
    {
        /// <summary>
        /// 配列からランダムに一つ返す
        /// </summary>
        public static T GetRandom<T>(this T[] array)
        {
            // The integer Random.Range excludes its upper bound, so every index is reachable.
            return array[Random.Range(0, array.Length)];
        }
    }
}
