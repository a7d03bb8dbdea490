using UnityEngine;

namespace TelvaBex.KataKoto
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "KataKoto/PanelTextureData")]
    public class PanelTextureData : ScriptableObject
    {
        /// <summary>
        /// 解放に必要なスター数
        /// </summary>
        public int unlockCount;

        /// <summary>
        /// textureの名前
        /// </summary>
        public string styleName;

        /// <summary>
        /// textureデータ
        /// </summary>
        public Texture texture;

        /// <summary>
        /// 解放済みかどうか
        /// </summary>
        public bool IsUnlocked(int starCount) => unlockCount <= starCount;
    }
}
