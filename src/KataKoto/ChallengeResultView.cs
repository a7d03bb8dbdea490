/*
 * Runs the challenge result screen. Start pops back when there is no game data or model. Otherwise
 * it checks for a survival-mode unlock, then Initialize writes progress, high score and star flags
 * into the shared holders, fills the text and wires the buttons. After the fade-in, the star icon
 * animations, an optional unlock dialog and the reward gauge play in sequence. Buttons are ignored
 * until the sequence ends, and pushing or popping scenes toggles this object's active state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace TelvaBex.KataKoto
{
    // チャレンジモードのリザルト画面を制御するビュー
    public class ChallengeResultView : BaseView
    {
        /// <summary>
        /// {0} is the level and {1} the one-based stage.
        /// </summary>
        public static readonly string ResultHeaderFormat = "CHALLENGE\nLEVEL {0}  STAGE {1}";
        /// <summary>
        /// One sound per star slot, indexed like starIcons: clear, score, combo.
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

        [SerializeField]
        GameObject unlockDialog;

        [SerializeField]
        GameObject starRequirementView;

        /// <summary>
        /// True from the start of the fade until the result animations finish; every button stream
        /// filters on it.
        /// </summary>
        bool isOnAnimation = false;


        StarRequirementView requirementView;

        /// <summary>
        /// Found lazily with includeInactive true, because the requirement object can be hidden
        /// until the star button shows it.
        /// </summary>
        StarRequirementView RequirementView
        {
            get
            {
                if (requirementView == null)
                {
                    requirementView = starRequirementView.GetComponentInChildren<StarRequirementView>(true);
                }

                return requirementView;
            }
        }

        void Start()
        {
            // Without GameData there is no result to show, so the scene is popped straight away.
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

            // Read before Initialize updates StarCount, so the gauge starts at the previous total
            // and later animates to the new one; for example, 10 stars plus 2 earned animates from
            // 10 to 12.
            int totalStar = SingletonMonoBehaviour<GameData>.Instance.StarCount.Value; // 獲得済みの星数
            rewardGauge.CreateView(totalStar);

            int level = gameModel.StageLevel.Value;
            // StageIndex is zero-based; score and unlock lookups use the one-based stage.
            int stage = gameModel.StageIndex.Value + 1;

            ChallengeLevel unlockMode = ChallengeLevel.Num;
            // Evaluated before Initialize, which sets the Clear flag on this stage's high-score
            // data.
            bool isModeUnlocked = IsUnlockedMode(level, stage, out unlockMode);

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
                    // Flags are read after Initialize has merged this run into the stored bests.
                    var hiScoreData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetHiScoreData(level, stage);
                    int flagments = hiScoreData.Flagments;

                    Observable.FromCoroutine(() => WaitResultAnimations(flagments, isModeUnlocked, unlockMode))
                        .Subscribe(_ =>
                        {
                            isOnAnimation = false;
                        }).AddTo(this);
                });

            // These handlers are removed again in OnDestroy.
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
            // Hides this view when a different scene is pushed over it.
            if (gameObject.scene.name != sceneName)
            {
                gameObject.SetActive(false);
            }
        }

        void OnPopScene(string sceneName)
        {
            // After a pop, the view comes back only if its own scene is now on top.
            string backSceneName = SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PeekScene();
            if (backSceneName == gameObject.scene.name)
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns true only when the stage was not already cleared and matches the EASY, NORMAL or
        /// HARD unlock point, checked in that order; modeLevel stays Num otherwise.
        /// </summary>
        bool IsUnlockedMode(int level, int stage, out ChallengeLevel modeLevel)
        {
            modeLevel = ChallengeLevel.Num;
            bool isCleared = SingletonMonoBehaviour<ScoreDataHolder>.Instance.IsCleared(level, stage);
            if (isCleared) // クリア済みなら解放はされない
            {
                return false;
            }

            var unlockModeData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.SurvivalModeUnlockData;
            var unlockedModeData = unlockModeData.GetData(ChallengeLevel.EASY);

            if (unlockedModeData.level == level && unlockedModeData.stage == stage)
            {
                modeLevel = ChallengeLevel.EASY;
                return true;
            }

            unlockedModeData = unlockModeData.GetData(ChallengeLevel.NORMAL);
            if (unlockedModeData.level == level && unlockedModeData.stage == stage)
            {
                modeLevel = ChallengeLevel.NORMAL;
                return true;
            }

            unlockedModeData = unlockModeData.GetData(ChallengeLevel.HARD);
            if (unlockedModeData.level == level && unlockedModeData.stage == stage)
            {
                modeLevel = ChallengeLevel.HARD;
                return true;
            }

            return false;
        }

        void Initialize(GameModel gameModel)
        {
            // 現在のステージ情報を表示
            var stageInfo = this.GetUI<TMP_Text>("StageInfo");
            int level = gameModel.StageLevel.Value;
            int stageIndex = gameModel.StageIndex.Value;
            int stage = stageIndex + 1;

            stageInfo.text = string.Format(ResultHeaderFormat, level, stage);

            var hiScoreData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetHiScoreData(level, stage);
            int score = gameModel.Score.Value;
            int combo = gameModel.MaxComboCount.Value;

            // 最新のステージだった
            if (SingletonMonoBehaviour<GameData>.Instance.IsLatestStage(level, stage))
            {
                // Saved progress moves only when the played stage is the latest one, either to the
                // next stage or to stage 1 of the next level.
                if (SingletonMonoBehaviour<StageDataHolder>.Instance.IsExistsNextStage(level, stageIndex))
                {
                    SingletonMonoBehaviour<GameData>.Instance.CurrentStage++;
                }
                else if (SingletonMonoBehaviour<StageDataHolder>.Instance.IsExistsNextLevel(level))
                {
                    SingletonMonoBehaviour<GameData>.Instance.CurrentLevel++;
                    SingletonMonoBehaviour<GameData>.Instance.CurrentStage = 1;
                }
            }

            // ハイスコアの管理
            if (score > hiScoreData.HiScore) { hiScoreData.HiScore = score; }
            // Bests are only ever raised, never lowered.
            if (combo > hiScoreData.MaxCombo) { hiScoreData.MaxCombo = combo; }

            var starData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.ChallengeStarAchieveData.GetAchieveData(level, stage);

            // Stars are judged on stored bests, so a weaker run keeps stars already earned.
            bool achieveScore = hiScoreData.HiScore >= starData.borderScore;
            bool achieveCombo = hiScoreData.MaxCombo >= starData.borderCombo;

            // Clear is set unconditionally; Score and Combo follow the border checks.
            hiScoreData.SetFlagment(ChallengeAchievementOrder.Clear, true);
            hiScoreData.SetFlagment(ChallengeAchievementOrder.Score, achieveScore);
            hiScoreData.SetFlagment(ChallengeAchievementOrder.Combo, achieveCombo);

            // Recomputed after the flags change, so StarCount includes this stage's new stars.
            int totalStar = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetTotalStarCount();
            SingletonMonoBehaviour<GameData>.Instance.SetStarCount(totalStar);


            var text = GetUI<TMP_Text>("ResultContents");
            // Three lines: this run's score, the best score, and this run's max combo.
            text.text = $"{score}\n{hiScoreData.HiScore}\n{combo}";

            OnClickButton("SelectButton")
                .Where(_ => !isOnAnimation)
                .Subscribe(_ =>
                {
                    // The scene change is started before this result scene is popped.
                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.StartChangeScene(topScene);
                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                })
                .AddTo(this);

            OnClickButton("RetryButton")
                .Where(_ => !isOnAnimation)
                .Subscribe(_ =>
                {
                    resultProc.ChallengeModeRetryProc(gameModel);

                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                })
                .AddTo(this);

            OnClickButton("NextButton")
                .Where(_ => !isOnAnimation)
                .Subscribe(_ =>
                {
                    resultProc.ChallengeModeClearProc(gameModel);

                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                })
                .AddTo(this);

            OnClickButton("ArchieveStar")
                .Where(_ => !isOnAnimation)
                .Subscribe(_ =>
                {
                    starRequirementView.SetActive(true);
                    RequirementView.SetAchieveData(level, stage);
                }).AddTo(this);

            // Sends the flags as updated above.
            AnalyticsTracker.SendStageClear(level, stage, hiScoreData.Flagments);
        }

        /// <summary>
        /// Blocks until the dialog callback fires; with no DialogManager it ends at once so the
        /// sequence carries on.
        /// </summary>
        IEnumerator WaitUnlockDialog(ChallengeLevel unlockLevel)
        {
            if (SingletonMonoBehaviour<DialogManager>.IsNullInstance) { yield break; }

            bool isDialogClosed = false;

            DialogElement element = new DialogElement();
            element.header = "MODE UNLOCKED!";
            element.contents = $"SURVIVAL MODE\n<{unlockLevel.ToString()}>";
            element.callback = (DialogElement.Result result) =>
            {
                isDialogClosed = true;
            };

            SingletonMonoBehaviour<DialogManager>.Instance.CreateDialog(unlockDialog, element);

            yield return new WaitUntil(() => isDialogClosed);
        }

        /// <summary>
        /// The clear star always animates with no delay, the score star after 0.2 s and the combo
        /// star after 0.4 s. All started animations are awaited before the unlock dialog and the
        /// gauge update.
        /// </summary>
        IEnumerator WaitResultAnimations(int flagments, bool isModeUnlocked, ChallengeLevel unlockedMode)
        {
            var coroutines = new List<IObservable<Unit>>();

            float delayInterval = 0.2f;
            coroutines.Add(Observable.FromCoroutine(() => starIcons[0].SetIconAnim(achieveIcon, 0f, AchieveSEFileNames[0])));

            bool isAchieveScore = FlagmentUtility.FlagmentUnlocked(flagments, (int)ChallengeAchievementOrder.Score);
            bool isAchieveCombo = FlagmentUtility.FlagmentUnlocked(flagments, (int)ChallengeAchievementOrder.Combo);

            if (isAchieveScore)
            {
                float delay = delayInterval * 1f;
                coroutines.Add(Observable.FromCoroutine(() => starIcons[1].SetIconAnim(achieveIcon, delay, AchieveSEFileNames[1])));
            }

            if (isAchieveCombo)
            {
                float delay = delayInterval * 2f;
                coroutines.Add(Observable.FromCoroutine(() => starIcons[2].SetIconAnim(achieveIcon, delay, AchieveSEFileNames[2])));
            }

            // WaitUntil bridges the WhenAll completion into this coroutine.
            bool isFinished = false;
            Observable.WhenAll(coroutines)
                    .Subscribe(_ =>
                    {
                        isFinished = true;
                    });

            yield return new WaitUntil(() => isFinished);

            if (isModeUnlocked)
            {
                yield return WaitUnlockDialog(unlockedMode);
            }

            int starCount = SingletonMonoBehaviour<GameData>.Instance.StarCount.Value;
            // Animates the gauge to the total that Initialize stored.
            yield return rewardGauge.UpdatePoint(starCount);
        }
    }
}
