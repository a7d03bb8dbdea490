/*
 * Holds the state of one game session as UniRx reactive properties. Views and presenters subscribe
 * through the read-only interfaces, and every change goes through a Set method. Each setter
 * assigns Value, which notifies subscribers. Remaining time and score are capped on write; every
 * other value is stored as given. The survival stage order is a plain array with no notifications,
 * and the gimmick model is a single instance created with this model and kept for its lifetime.
 */
using UnityEngine;
using UniRx;

namespace TelvaBex.KataKoto
{
	public class GameModel
	{
		/// <summary>
		/// Upper bound applied by SetRemainTime; it is public so other code can read the cap.
		/// </summary>
		public static readonly int RemainTimeMax = 999;
		private static readonly int ScoreMax = 999999999;

		private GameMode gameMode;
		/// <summary>
		/// GamePresenter reacts to each new value of this property to run start, end and reset, so
		/// the state set here drives the whole game flow.
		/// </summary>
		private ReactiveProperty<GameState> gameState = new ReactiveProperty<GameState>();
		private ReactiveProperty<int> remainTime = new ReactiveProperty<int>();
		private ReactiveProperty<int> remainPanels = new ReactiveProperty<int>();
		private ReactiveProperty<int> score = new ReactiveProperty<int>();
		private ReactiveProperty<int> comboCount = new ReactiveProperty<int>();
		private ReactiveProperty<float> comboTime = new ReactiveProperty<float>();
		private ReactiveProperty<int> maxComboCount = new ReactiveProperty<int>();
		private ReactiveProperty<int> stageLevel = new ReactiveProperty<int>();
		private ReactiveProperty<int> stageIndex = new ReactiveProperty<int>();
		private ReactiveProperty<int> stageTryCount = new ReactiveProperty<int>();
		// サバイバルモード用
		private StageStructureData[] stageDataOrder;
		private ReactiveProperty<ChallengeLevel> challengeLevel = new ReactiveProperty<ChallengeLevel>();

		private GimmickModeModel gimmickModeModel = new GimmickModeModel ();

		public GameMode Mode { get { return gameMode; } }
		public IReadOnlyReactiveProperty<GameState> State { get { return gameState; } }
		public IReadOnlyReactiveProperty<int> RemainTime { get { return remainTime; } }
		public IReadOnlyReactiveProperty<int> RemainPanels { get { return remainPanels; } }
		public IReadOnlyReactiveProperty<int> Score { get { return score; } }
		public IReadOnlyReactiveProperty<int> ComboCount { get { return comboCount; } }
		public IReadOnlyReactiveProperty<float> ComboTime { get { return comboTime; } }
		public IReadOnlyReactiveProperty<int> MaxComboCount { get { return maxComboCount; } }
		public IReadOnlyReactiveProperty<int> StageLevel { get { return stageLevel; } }
		public IReadOnlyReactiveProperty<int> StageIndex { get { return stageIndex; } }

		public IReadOnlyReactiveProperty<int> StageTryCount { get { return stageTryCount; } }

		// サバイバルモード用
		public StageStructureData[] StageDataOrder {
			get { return stageDataOrder; }
		}
		public IReadOnlyReactiveProperty<ChallengeLevel> ChallengeLevel { get { return challengeLevel; } }
		/// <summary>
		/// Returns the same instance on every call; GameReset reinitialises it rather than
		/// replacing it.
		/// </summary>
		public GimmickModeModel FeverModel { get { return gimmickModeModel; } }

		public void SetGameMode(GameMode mode)
		{
			gameMode = mode;
		}

		public void SetGameState(GameState state)
		{
			gameState.Value = state;
		}

		public void SetRemainTime(int value)
		{
			// Caps only the top: 1200 is stored as 999, while zero or negative values pass through
			// unchanged.
			remainTime.Value = Mathf.Min(RemainTimeMax, value);
		}

		public void SetRemainPanels(int value)
		{
			remainPanels.Value = value;
		}

		public void SetScore(int value)
		{
			// Score gets the same one-sided cap, at 999999999.
			score.Value = Mathf.Min(value, ScoreMax);
		}

		public void SetComboCount(int value)
		{
			comboCount.Value = value;
		}

		public void SetComboTime(float value)
		{
			comboTime.Value = value;
		}

		public void SetStageLevel(int value)
		{
			stageLevel.Value = value;
		}

		public void SetStageIndex(int value)
		{
			stageIndex.Value = value;
		}

		public void SetStageTryCount(int value)
		{
			stageTryCount.Value = value;
		}

		// サバイバルモード用
		public void SetSurvivalStageDataOrder(StageStructureData[] array)
		{
			// Stores the array reference itself; it stays null until GamePresenter sets it, which
			// it does only in survival mode.
			stageDataOrder = array;
		}

		public void SetChallengeLevel(ChallengeLevel value)
		{
			challengeLevel.Value = value;
		}

		public void SetMaxComboCount(int value)
		{
			maxComboCount.Value = value;
		}

	}
}
