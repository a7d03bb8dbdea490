/*
 * Shows the survival result. Start first checks that GameData and a game model exist. It then
 * builds the reward gauge from the old star total. Initialize updates the best score and best
 * stage, sets the stars and stores the new total. A fade-in then plays each earned star and moves
 * the gauge to the new total. The scene hides and shows itself as other scenes are pushed and
 * popped. isOnAnimation blocks the buttons while the animations run.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace TelvaBex.KataKoto
{
    // サバイバルモードのリザルト画面を制御するビュー
    public class SurvivalResultView : BaseView
    {
        /// <summary>
        /// {0} receives the ChallengeLevel name, so HARD gives "SURVIVAL" and "HARD" on two lines.
        /// </summary>
        public static readonly string ResultHeaderFormat = "SURVIVAL\n{0}";
        /// <summary>
        /// One sound effect per star, indexed like starIcons and the SurvivalAchievementOrder bits.
        /// </summary>
        static readonly string[] AchieveSEFileNames = new string[] { "se013", "se015", "se017" };


        [SerializeField]
        GameResultProc resultProc;

        [SerializeField]
        SceneList topScene;

        [SerializeField]
        CanvasGroup canvasGroup;

        [SerializeField]
        IconDataSetter[] starIcons;

        [SerializeField]
        IconColorData achieveIcon;

        [SerializeField]
        RewardStyleGauge rewardGauge;

        bool isOnAnimation = false;

        void Start()
        {
            // Without GameData there is nothing to show, so this scene pops itself and skips all
            // setup.
            if (SingletonMonoBehaviour<GameData>.IsNullInstance)
            {
                SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                return;
            }

            var gameModel = SingletonMonoBehaviour<GameData>.Instance.GetGameModel;
            if (gameModel == null)
            {
                SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                return;
            }

            // This is read before Initialize stores the new total, so the gauge starts at the
            // previous count. UpdatePoint later moves it to the new one.
            int totalStar = SingletonMonoBehaviour<GameData>.Instance.StarCount.Value; // 獲得済みの星数
            rewardGauge.CreateView(totalStar);

            Initialize(gameModel);

            // ゆっくりフェードイン
            canvasGroup.DOFade(1f, 0.6f)
                .OnStart(() =>
                {
                    isOnAnimation = true;
                })
                .SetEase(Ease.OutCubic)
                .OnComplete(() =>
                {
                    // Initialize has already set these flagments, so they include stars earned by
                    // this run.
                    var hiScoreData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetHiScoreData(gameModel.ChallengeLevel.Value);
                    int flagments = hiScoreData.Flagments;

                    Observable.FromCoroutine(() => WaitResultAnimations(flagments))
                        .Subscribe(_ =>
                        {
                            isOnAnimation = false;
                        }).AddTo(this);
                });

            // These handlers are removed again in OnDestroy, if the sequencer still exists.
            SingletonMonoBehaviour<CustomSceneSequencer>.Instance.OnPushScene += OnPushScene;
            SingletonMonoBehaviour<CustomSceneSequencer>.Instance.OnPopScene += OnPopScene;
        }

        void OnDestroy()
        {
            if (!SingletonMonoBehaviour<CustomSceneSequencer>.IsNullInstance)
            {
                SingletonMonoBehaviour<CustomSceneSequencer>.Instance.OnPushScene -= OnPushScene;
                SingletonMonoBehaviour<CustomSceneSequencer>.Instance.OnPopScene -= OnPopScene;
            }
        }

        void OnPushScene(string sceneName)
        {
            // Another scene pushed on top hides this one.
            if (gameObject.scene.name != sceneName)
            {
                gameObject.SetActive(false);
            }
        }

        void OnPopScene(string sceneName)
        {
            // After a pop, this view shows again only if its own scene is now on top.
            string backSceneName = SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PeekScene();
            if (backSceneName == gameObject.scene.name)
            {
                gameObject.SetActive(true);
            }
        }

        void Initialize(GameModel gameModel)
        {
            // 現在の難易度を表示
            var stageInfo = this.GetUI<TMP_Text>("StageInfo");
            ChallengeLevel level = gameModel.ChallengeLevel.Value;

            stageInfo.text = string.Format(ResultHeaderFormat, level);

            var hiScoreData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetHiScoreData(level);
            int score = gameModel.Score.Value;
            // The stages before the one the run ended on were cleared, and that one too when no
            // panel was left on it.
            int clearStage = gameModel.StageIndex.Value + (gameModel.RemainPanels.Value == 0 ? 1 : 0);

            // ハイスコアの管理
            if (score > hiScoreData.HiScore) { hiScoreData.HiScore = score; }
            // Best values only rise. For example, a best of 5 with clearStage 3 stays 5.
            if (clearStage > hiScoreData.ClearStage) { hiScoreData.ClearStage = clearStage; }

            var starData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.SurvivalStarAchieveData.GetAchieveData(level);

            // Stars are judged against the stored best score and stage, so a star once earned
            // stays earned even after a weaker run.
            hiScoreData.SetFlagment(SurvivalAchievementOrder.ClearFirstBorder, hiScoreData.HiScore >= starData.firstClearBorder);
            // Score borders are judged against the stored best score.
            hiScoreData.SetFlagment(SurvivalAchievementOrder.ClearSecondBorder, hiScoreData.HiScore >= starData.secondClearBorder);
            int stageCount = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(level).stageCount;
            // For example, stageCount 10 with StageIndex 9 and RemainPanels 0 gives clearStage 10,
            // which sets ClearAll.
            hiScoreData.SetFlagment(SurvivalAchievementOrder.ClearAll, hiScoreData.ClearStage >= stageCount);

            // The total is recounted after the flags change, so GameData holds the count that the
            // gauge animates to.
            int totalStar = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetTotalStarCount();
            SingletonMonoBehaviour<GameData>.Instance.SetStarCount(totalStar);


            var text = GetUI<TMP_Text>("ResultContents");
            // Three lines: this run's score, the best score, and the stages cleared in this run.
            text.text = $"{score}\n{hiScoreData.HiScore}\n{clearStage}";

            // Clicks during the fade or the star animations are dropped.
            OnClickButton("SelectButton")
                .Where(_ => !isOnAnimation)
                .Subscribe(_ =>
                {
                    // Starts the change to the top scene, then pops this result scene.
                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.StartChangeScene(topScene);
                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                })
                .AddTo(this);

            OnClickButton("RetryButton")
                .Where(_ => !isOnAnimation)
                .Subscribe(_ =>
                {
                    // The retry is prepared with this run's model before the result scene is
                    // popped.
                    resultProc.SurvivalModeRetryProc(gameModel);

                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                })
                .AddTo(this);

            // Sends this run's cleared stage, not the best one.
            AnalyticsTracker.SendSurvivalResult(level, clearStage);
        }

        IEnumerator WaitResultAnimations(int flagments)
        {
            // The delay passed to each star's animation.
            float delayInterval = 0.2f;
            // Earned stars play one after another in border order; the gauge update waits for
            // them.
            for (int i = 0; i < starIcons.Length; i++)
            {
                // Bit i is checked against star i, so the stars play in ClearFirstBorder,
                // ClearSecondBorder, ClearAll order.
                if (FlagmentUtility.FlagmentUnlocked(flagments, i))
                {
                    yield return starIcons[i].SetIconAnim(achieveIcon, delayInterval, AchieveSEFileNames[i]);
                }
            }

            // Read again here; it now holds the total that Initialize stored.
            int starCount = SingletonMonoBehaviour<GameData>.Instance.StarCount.Value;
            yield return rewardGauge.UpdatePoint(starCount);
        }
    }
}
