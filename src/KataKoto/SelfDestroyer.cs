/*
 * Exposes destroying its own GameObject as a parameterless method that events and callbacks can
 * invoke.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// GameObject.DestroyをDelegateに対し登録し可視化
    /// </summary>
    public class SelfDestroyer : MonoBehaviour
    {
        /// <summary>
        /// 対象のGameObjectをDestroyする
        /// </summary>
        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
