using UnityEngine;

namespace TelvaBex.KataKoto
{
    public static class Utility
    {
        /// <summary>
        /// The T under the active GameObject named name, or null when there is no such object.
        /// </summary>
        public static T FindComponentInChildren<T>(string name) where T : Component
        {
            var obj = GameObject.Find(name);
            return obj != null ? obj.GetComponentInChildren<T>() : null;
        }
    }
}
