/*
 * Dialog data that carries the unlocked style's texture data, which StyleUnlockedDialog reads to
 * show its icon.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    // 背景スタイルアンロック表示ダイアログ
    public class StyleDialogElement : DialogElement
    {
        public PanelTextureData textureData = default;
    }
}
