/*
 * Result-scene actions that rewrite a GameModel and set Reset, which GamePresenter's state
 * subscription turns into GameReset and then GameStart. A challenge clear advances the stage, a
 * challenge retry keeps it, and a survival retry restores the starting time and index 0. Score is
 * zeroed in all three.
 */
using UnityEngine;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
	public class GameResultProc : MonoBehaviour
	{

		public void ChallengeModeClearProc(GameModel gameModel)
		{
			int level = gameModel.StageLevel.Value;
			int stageIdx = gameModel.StageIndex.Value;
			int nextLevel = level;
			int nextIdx = stageIdx;

			// Moves to the next stage in this level, else to the first stage of the next level,
			// else back to level 1 stage 0 after the final stage.
			if (SingletonMonoBehaviour<StageDataHolder>.Instance.IsExistsNextStage(level, stageIdx)) {
				nextIdx++;
			}
			else if (SingletonMonoBehaviour<StageDataHolder>.Instance.IsExistsNextLevel(level)) {
				nextLevel++;
				nextIdx = 0;
			}
			else {
				nextLevel = 1;
				nextIdx = 0;
			}

			gameModel.SetStageLevel(nextLevel);
			gameModel.SetStageIndex(nextIdx);
			gameModel.SetScore(0);
			gameModel.SetMaxComboCount (0);
			gameModel.SetGameState(GameState.Reset);
		}

		public void ChallengeModeRetryProc(GameModel gameModel)
		{
			gameModel.SetScore(0);
			gameModel.SetMaxComboCount (0);
			gameModel.SetGameState(GameState.Reset);
		}

		public void SurvivalModeRetryProc(GameModel gameModel)
		{
			// リトライする様のステージ構成を作る
			ChallengeLevel level = gameModel.ChallengeLevel.Value;
			SurvivalModeStageData survivalData = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(level);
			int time = survivalData.time;
			gameModel.SetRemainTime(time);
			gameModel.SetStageIndex(0);

			// スコアはクリア
			gameModel.SetScore(0);

			// リセットする
			gameModel.SetGameState(GameState.Reset);
		}
	}
}
