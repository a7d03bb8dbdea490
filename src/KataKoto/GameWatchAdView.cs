/*
 * Pauses the game while a reward-ad offer is shown. Start pops the scene if there is no GameData
 * or model; otherwise it sets Pause and adds a zero time scale. Tapping the panel removes that
 * scale, resumes play and pops. Watching an ad starts the ad coroutine, whose callback stores the
 * result and sets a flag. The Update stream then resumes play and, for a finished ad, forces fever
 * mode with random panel data.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace TelvaBex.KataKoto
{
    public class GameWatchAdView : BaseView
    {
        [SerializeField]
        PanelData[] panelDataList;

        [SerializeField]
        SimpleSoundPlayer soundPlayer;

        /// <summary>
        /// Set by the ad callback and cleared after handling, so the Update handler runs once per
        /// closed ad.
        /// </summary>
        bool isOnAdClosed = false;
        AdfurikunUtility.AdResult adResult;

        void Start()
        {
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

            gameModel.SetGameState(GameState.Pause);
            // Matched by RemoveTimeScale(0f) on both exit paths.
            SingletonMonoBehaviour<TimeScaleManager>.Instance.AddTimeScale(0f);

            Initialize(gameModel);

            this.UpdateAsObservable()
                .Where(_ => isOnAdClosed)
                .Subscribe(_ =>
                {
                    SingletonMonoBehaviour<TimeScaleManager>.Instance.RemoveTimeScale(0f);
                    gameModel.SetGameState(GameState.Play);

                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();

                    // Only a finished ad grants the reward; any other result just resumes play.
                    if (adResult == AdfurikunUtility.AdResult.Finished)
                    {
                        var panelData = panelDataList.GetRandom();
                        GimmickModeProc.ForceFeverMode(panelData, gameModel.FeverModel);
                    }

                    isOnAdClosed = false;
                }).AddTo(this);
        }

        void Initialize(GameModel gameModel)
        {
            OnClickButton("AdViewPanel")
                .Subscribe(_ =>
                {
                    SingletonMonoBehaviour<TimeScaleManager>.Instance.RemoveTimeScale(0f);
                    gameModel.SetGameState(GameState.Play);

                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PopScene();
                    soundPlayer.PlayBackSE();
                }).AddTo(this);

            OnClickButton("WatchAdButton")
                .Subscribe(_ =>
                {
                    // Ignored when there is no ad utility or an ad is already in progress, so
                    // requests never overlap.
                    if(SingletonMonoBehaviour<AdfurikunUtility>.IsNullInstance) {  return; }
                    if(SingletonMonoBehaviour<AdfurikunUtility>.Instance.IsOnProc) { return; }

                    AdfurikunUtility.AdCallback callback = (AdfurikunUtility.AdResult result) =>
                    {
                        adResult = result;
                        isOnAdClosed = true;
                    };

                    StartCoroutine(SingletonMonoBehaviour<AdfurikunUtility>.Instance.PlayRewardProc(callback));
                    soundPlayer.PlayEnterSE();

                    int level = gameModel.StageLevel.Value;
                    // Converted to a one-based stage for analytics.
                    int stage = gameModel.StageIndex.Value + 1;
                    GameMode mode = gameModel.Mode;

                    AnalyticsTracker.SendPlayRewardAd(level, stage, mode);
                }).AddTo(this);
        }
    }
}
