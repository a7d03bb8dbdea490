/*
 * In debug builds, draws a Debug IMGUI button that toggles whether the shared window owner shows
 * its windows.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class DebugButtonVisibleSwitch : MonoBehaviour
    {
        [SerializeField]
        Rect buttonRect;

        void OnGUI()
        {
            // ビルドがデバッグビルド以外では実行しない
            if (!Debug.isDebugBuild) return;

            // GUI.Button returns true on the frame it is clicked, so each click flips the flag
            // once.
            if (GUI.Button(buttonRect, "Debug"))
            {
                var instance = SingletonMonoBehaviour<IMGUIWindowOwner>.Instance;
                bool isVisible = instance.IsVisibleWindows;
                instance.IsVisibleWindows = !isVisible;
            }
        }
    }
}
