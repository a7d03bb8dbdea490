/*
 * Describes one kind of board panel: whether it can be walked on, which gimmick it carries, its
 * prefab, erase effect, color, visibility and linked panel kinds.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/PanelData")]
    public class PanelData : ScriptableObject
    {
        public enum Area
        {
            Walkable,
            NotWalkable
        }

        public enum Gimmick
        {
            None,
            Warp,
            SpeedUp,
            Rotate,
        }

        public Area area;
        public Gimmick gimmick;

        public Panel panelPrefab;
        public GameObject eraseEffect;
        public PanelData[] bindPanels;

        public bool IsWalkable => area == Area.Walkable;

        /// <summary>
        /// パネル色
        /// </summary>
        public Color color = Color.white;

        /// <summary>
        /// パネルを表示するかどうか
        /// </summary>
        public bool isVisible = true;
        public bool IsVisible => isVisible;

        // 消せるパネルかどうか
        public bool IsErasable => gimmick == Gimmick.None && IsWalkable;

        /// <summary>
        /// A panel can be both walkable and a gimmick. Such a panel is still not erasable, because
        /// IsErasable also requires no gimmick.
        /// </summary>
        public bool IsGimmick => gimmick != Gimmick.None;
    }
}
