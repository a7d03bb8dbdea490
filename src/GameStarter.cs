/*
 * Starts the game. Release builds begin at once, while debug builds draw a centered IMGUI menu
 * with a plain start button and one button per configured scene list. Either way the GameStart
 * coroutine waits for the splash screen and the TransitionScreen fade-out, then loads the common
 * scene additively. It then stops the loading animation and asks SceneSequencer for the title or
 * the chosen scene list. On desktop players the window is resized to a portrait shape based on the
 * current height.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
/// <summary>
/// GameStarter.cs : ゲームの開始
/// </summary>
namespace TelvaBex
{
    /// <summary>
    /// ゲームの開始を管理するクラス
    /// </summary>
    public class GameStarter : MonoBehaviour
    {
        /// <summary>
        /// Width-to-height ratio of 0.5625, which is 9/16, so a 1920 pixel tall screen gets a 1080
        /// pixel wide window.
        /// </summary>
        static readonly float Aspect = 0.5625f;


        [SerializeField]
        SceneList[] scenes;

        bool gameStarted = false ;
        [SerializeField]
        Vector2 guiScreenSize = new Vector2(1600, 900);
        [SerializeField]
        Vector2 screenSize = Vector2.zero;
        [SerializeField]
        Vector2 screenScale = Vector2.one;

        /// <summary>
        /// スタート
        /// </summary>
        void Awake()
        {
            // Unity logging is switched off in non-debug builds.
            Debug.unityLogger.logEnabled = Debug.isDebugBuild;
        }
        void Start()
        {
            // Release builds start on their own, while debug builds wait for a choice in the OnGUI
            // menu.
            if (!UnityEngine.Debug.isDebugBuild)
            {
                StartCoroutine(GameStart());
            }


            if (Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.LinuxPlayer)
            {
                Screen.SetResolution((int)(Screen.height * Aspect), Screen.height, false);
            }
        }
        void OnGUI()
        {
            if (UnityEngine.Debug.isDebugBuild == false)
            {
                return;
            }
            // Once a button has started a coroutine, the menu stops drawing, so a second start
            // cannot be queued.
            if (gameStarted)
            {
                return;
            }

            screenSize = new Vector2(Screen.width, Screen.height);
            // Layout is done in guiScreenSize units and scaled to the real screen; for example,
            // 1920x1080 over 1600x900 gives 1.2 on both axes.
            screenScale = new Vector2(screenSize.x / guiScreenSize.x, screenSize.y / guiScreenSize.y);
            GUIUtility.ScaleAroundPivot(screenScale, Vector2.zero);
            IMGUIWindowOwner.EnableCustomGUISkin();
            GUILayoutOption[] buttonLayoutOptions = {
                GUILayout.MaxWidth( 480 ) ,
                GUILayout.MaxHeight( 96 ),
            };
            Vector2 windowSize = new Vector2(480, 320);
            // Centers the 480x320 area in GUI units: x = (1600 - 480) / 2 = 560 and y = (900 -
            // 320) / 2 = 290.
            GUILayout.BeginArea(
                new Rect((guiScreenSize.x - windowSize.x) / 2,
                         (guiScreenSize.y - windowSize.y) / 2,
                          windowSize.x,
                          windowSize.y));
            if (GUILayout.Button("ゲーム開始", buttonLayoutOptions))
            {
                StartCoroutine(GameStart());
                gameStarted = true;
            }

            foreach (var scene in scenes)
            {
                GUILayout.FlexibleSpace();
                // Each button is labelled with the scene name derived from the first path of its
                // list.
                if (GUILayout.Button(SceneSequencer.ToSceneName(scene.ScenePaths[0]), buttonLayoutOptions))
                {
                    StartCoroutine(GameStart(scene));
                    gameStarted = true;
                }
            }

            GUILayout.EndArea();

            // 拡大率を元に戻す
            GUI.matrix = Matrix4x4.identity;
        }

        IEnumerator GameStart(SceneList sceneList = null)
        {
            //スプラッシュ待ち
            yield return new WaitUntil(() => SplashScreen.isFinished);

            //フェードアウト
            SingletonMonoBehaviour<TransitionScreen>.Instance.StartLoadingAnimation();
            //フェード待ち
            yield return new WaitUntil(() => SingletonMonoBehaviour<TransitionScreen>.Instance.finished);

            //ロード
            string sceneName = SceneSequencer.CommonSceneName;
            SceneLoadTracker sceneLoadTracker = new SceneLoadTracker();
            sceneLoadTracker.StartLoad(sceneName);

            // 指定したシーンに切り替える
            AsyncOperation loadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return loadAsync;

            sceneLoadTracker.StopLoad();
            SceneSequencer.LogFormat(sceneLoadTracker.GetLog());

            //フェードイン
            SingletonMonoBehaviour<TransitionScreen>.Instance.StopLoadingAnimation();
            // A null list comes from the plain start button or the release auto start, and leads
            // to the title.
            if (sceneList != null)
            {
                SingletonMonoBehaviour<SceneSequencer>.Instance.StartChangeScene(sceneList);
            }
            else
            {
                SingletonMonoBehaviour<SceneSequencer>.Instance.StartTitle();
            }
        }
    }
}
