/*
 * Pause screen that freezes play while open and offers resume, retry or give up, and a return to
 * selection. Start closes the menu at once if there is no GameData or game model. Otherwise it
 * sets the model to Pause, adds a zero time scale, fills the stage info and star requirements by
 * mode, and labels the buttons. Every button handler removes the zero time scale before changing
 * state or scene, then pops this scene.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class PauseMenuView : BaseView
    {
        [SerializeField]
        private SceneList selectChallengeScene;

        [SerializeField]
        private SceneList selectSurvivalScene;

        [SerializeField]
        private StarRequirementView starRequireView;

        private void Start()
        {
            // With no game data or model there is nothing to pause, so the menu pops itself
            // without touching the time scale.
            if (GameData.IsNullInstance)
            {
                CustomSceneSequencer.Instance.PopScene();
                return;
            }

            var gameModel = GameData.Instance.GetGameModel;
            if (gameModel == null)
            {
                CustomSceneSequencer.Instance.PopScene();
                return;
            }

            // This zero time scale is paired with RemoveTimeScale(0f) in each of the three button
            // handlers.
            gameModel.SetGameState(GameState.Pause);
            TimeScaleManager.Instance.AddTimeScale(0f);

            Initialize(gameModel);

            // Challenge mode passes the level and the one-based stage; every other mode passes
            // only ChallengeLevel.
            if(GameMode.Challenge == gameModel.Mode)
            {
                int level = gameModel.StageLevel.Value;
                int stage = gameModel.StageIndex.Value + 1;
                starRequireView.SetAchieveData(level, stage);
            }
            else
            {
                var level = gameModel.ChallengeLevel.Value;
                starRequireView.SetAchieveData(level);
            }

            // Survival shows GIVE UP, but the button runs the same handler as RETRY.
            string retryText = gameModel.Mode == GameMode.Survival ? "GIVE UP" : "RETRY";
            var retryTxt = GetUI<Text>("RetryText");
            retryTxt.text = retryText;
        }

        private void Initialize(GameModel gameModel)
        {
            var stageInfoText = GetUI<TMP_Text>("StageInfo");
            var stage = gameModel.StageIndex.Value + 1;
            var mode = gameModel.Mode;

            string selectText = mode == GameMode.Challenge ? "SELECT STAGE" : "SELECT DIFFICULTY";

            // Modes other than Challenge and Survival leave the StageInfo text as it was.
            if (mode == GameMode.Challenge)
            {
                var infoFormat = ChallengeResultView.ResultHeaderFormat;
                var challengeLevel = gameModel.StageLevel.Value;
                stageInfoText.text = string.Format(infoFormat, challengeLevel, stage);
            }
            else if (mode == GameMode.Survival)
            {
                var infoFormat = SurvivalResultView.ResultHeaderFormat;
                var survivalLevel = gameModel.ChallengeLevel.Value;
                stageInfoText.text = string.Format(infoFormat, survivalLevel);
            }

            var selectTxt = GetUI<Text>("SelectText");
            selectTxt.text = selectText;

            OnClickButton("SelectButton")
                .Subscribe(_ =>
                {
                    TimeScaleManager.Instance.RemoveTimeScale(0f);
                    // Challenge returns to stage selection and any other mode to difficulty
                    // selection; the scene change starts before PopScene closes the pause scene.
                    var scene = mode == GameMode.Challenge ? selectChallengeScene : selectSurvivalScene;
                    CustomSceneSequencer.Instance.StartChangeScene(scene);
                    CustomSceneSequencer.Instance.PopScene();
                })
                .AddTo(this);

            OnClickButton("RetryButton")
                .Subscribe(_ =>
                {
                    TimeScaleManager.Instance.RemoveTimeScale(0f);
                    // Retry only sets the End state and closes the menu; it loads no scene itself.
                    gameModel.SetGameState(GameState.End);
                    CustomSceneSequencer.Instance.PopScene();
                })
                .AddTo(this);

            OnClickButton("PlayButton")
                .Subscribe(_ =>
                {
                    TimeScaleManager.Instance.RemoveTimeScale(0f);
                    gameModel.SetGameState(GameState.Play);
                    CustomSceneSequencer.Instance.PopScene();
                })
                .AddTo(this);
        }
    }
}
