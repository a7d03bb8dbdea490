using UnityEngine;

namespace TelvaBex.KataKoto
{
    public partial class BaseView
    {
        /// <summary>
        /// The T on this object or the descendant named name; an inactive one only with
        /// includeInactive. A name that exists nowhere throws here.
        /// </summary>
        public T GetUI<T>(string name, bool includeInactive = false) where T : Component
        {
            var ui = gameObject.name == name ? transform : transform.FindChildByRecursive(name);
            if (!includeInactive && !ui.gameObject.activeInHierarchy)
            {
                return null;
            }
            return ui.GetComponent<T>();
        }
    }
}
