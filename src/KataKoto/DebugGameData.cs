/*
 * On Start, registers a draggable IMGUI window with the window owner singleton. The window shows
 * the current level and stage and the interstitial flag. Its buttons reset save data, unlock all
 * challenge or survival scores, and toggle interstitials. Each action checks the singletons it
 * uses and returns early when one is missing.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// デバッグウィンドウでいろいろできるやつ
    /// </summary>
    public class DebugGameData : MonoBehaviour
    {
        void Start()
        {
            InitDebugWindow();
        }

        /// <summary>
        /// デバッグウィンドウ作成
        /// </summary>
        void InitDebugWindow()
        {
            var owner = SingletonMonoBehaviour<IMGUIWindowOwner>.Instance;
            // With no owner, no window is registered, so none of the buttons below ever appears.
            if (!owner) return;

            //デバッグウィンドウの表示座標と大きさを決定
            Vector2 WindowSize = new Vector2(400, 600);
            // The window sits at a fixed 400x600 rectangle at x 0, y 160.
            Rect WindowRect = new Rect(
                0,
                160,
                WindowSize.x,
                WindowSize.y);

            // WindowCallback is handed to the owner, which uses it to draw the window contents
            // below.
            var entry = new IMGUIWindowOwner.Entry(WindowRect, "DebugGameData", WindowCallback);
            owner.AddEntry(entry);
        }

        void WindowCallback(int windowID)
        {
            // Shows progress as level followed by stage.
            GUILayout.Label(string.Format("進行度: {0} - {1}", 
                SingletonMonoBehaviour<GameData>.Instance.CurrentLevel,
                SingletonMonoBehaviour<GameData>.Instance.CurrentStage));

            GUILayout.Label($"広告: {SingletonMonoBehaviour<AdfurikunUtility>.Instance.IsEnableInterstitial}");

            // The Expand options let the buttons share the window's width and height.
            if (GUILayout.Button("InitData", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
            {
                InitData();
            }

            if (GUILayout.Button("CompleteChallengeMode", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
            {
                CompleteChallengeMode();
            }

            if (GUILayout.Button("CompleteSurvivalMode", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
            {
                CompleteSurvivalMode();
            }

            if (GUILayout.Button("Interstital On/Off", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
            {
                var instance = SingletonMonoBehaviour<AdfurikunUtility>.Instance;
                var isEnable = instance.IsEnableInterstitial;
                instance.IsEnableInterstitial = !isEnable;
            }

            // Called last, so dragging works on the rest of the window while the buttons above
            // still get their clicks.
            GUI.DragWindow();
        }

        /// <summary>
        /// Deletes the save, reloads GameData while no save exists, then saves again, so storage
        /// holds the freshly loaded state.
        /// </summary>
        void InitData()
        {
            if (SingletonMonoBehaviour<GameData>.IsNullInstance) return;

            var manager = SingletonMonoBehaviour<GameData>.Instance.GetSaveLoadManager;
            manager.Delete();
            SingletonMonoBehaviour<GameData>.Instance.LoadData();
            manager.Save();
        }

        void CompleteChallengeMode()
        {
            if (SingletonMonoBehaviour<ScoreDataHolder>.IsNullInstance) return;
            if (SingletonMonoBehaviour<StageDataHolder>.IsNullInstance) return;
            if (SingletonMonoBehaviour<GameData>.IsNullInstance) return;

            // チャレンジモードスコアのアンロック開始
            var scores = SingletonMonoBehaviour<ScoreDataHolder>.Instance.ChallengeModeScores;
            // Every challenge score gets all fragment bits set, so IsAllFlagmentUnlocked becomes
            // true for each.
            foreach (var score in scores)
            {
                score.SetAllUnlocked();
            }

            // ステージ情報
            var stageData = SingletonMonoBehaviour<StageDataHolder>.Instance.GetLastStageData();

            // 最終ステージ解放
            SingletonMonoBehaviour<GameData>.Instance.CurrentLevel = stageData.level;
            // CurrentStage becomes the number of stages in the highest level, for example 5 for a
            // level with five stages.
            SingletonMonoBehaviour<GameData>.Instance.CurrentStage = stageData.stageDataArray.Length;

            // スタート数
            int starCount = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetTotalStarCount();
            // The star total is recomputed only after the unlocks above, so the stored count
            // includes them.
            SingletonMonoBehaviour<GameData>.Instance.SetStarCount(starCount);
        }

        void CompleteSurvivalMode()
        {
            if (SingletonMonoBehaviour<ScoreDataHolder>.IsNullInstance) return;
            if (SingletonMonoBehaviour<GameData>.IsNullInstance) return;

            var scores = SingletonMonoBehaviour<ScoreDataHolder>.Instance.SurvivalModeScores;
            foreach (var score in scores)
            {
                // Same unlock as the challenge scores, applied to each survival score.
                score.SetAllUnlocked();
            }

            int starCount = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetTotalStarCount();
            // Recomputed after the unlocks, for the same reason as in CompleteChallengeMode.
            SingletonMonoBehaviour<GameData>.Instance.SetStarCount(starCount);
        }
    }
}
