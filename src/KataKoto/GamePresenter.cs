/*
 * Runs one play scene. Start builds a GameModel from the selected mode, level, stage and challenge
 * level, hands it to the stage, input, player, UI and effect components, and then reacts to the
 * model's state. Start runs GameStart, which lays out the stage and subscribes the per-round
 * handlers into disposables. End runs GameEnd, which disposes those handlers, plays the end
 * animations and then either pushes a result scene or sets Reset. Reset sets Start again, so each
 * round repeats through the same path.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

namespace TelvaBex.KataKoto
{
	public class GamePresenter : MonoBehaviour
	{
		[SerializeField]
		private Stage stage = null;
		[SerializeField]
		private PlayerInput playerInput = null;
		[SerializeField]
		private Player player = null;
		[SerializeField]
		private GameUIPresenter uiPresenter = null;
		[SerializeField]
		private GimmickModeProc gimmickModeProc = null;
		[SerializeField]
		private ComboEffectCreator comboEffect = null;
		[SerializeField]
		private BackGroundSetter backGroundSetter = null;
		[SerializeField]
		private GlowEffectController glowEffectController = null;
		/// <summary>
		/// Seconds a combo stays alive after each erase; the timer is refreshed on every erase and
		/// counted down each frame.
		/// </summary>
		[SerializeField]
		private float comboEffectiveTime = 3f;

		private GameModel gameModel;
		private ComboTimeData comboTimeData;

		private CompositeDisposable disposables = new CompositeDisposable();
		private Vector3 cameraStartPosition = Vector3.zero;

		/// <summary>
		/// Combo sound effects, indexed by combo count minus one; combos past the last entry reuse
		/// it.
		/// </summary>
		private static readonly string[] ComboSEFileNames = {
			"se010","se011","se012","se013","se014","se015","se016",
			"se017","se018","se019","se020"
		};

		/// <summary>
		/// An interstitial is tried when the try count is a multiple of these: every 5th start in
		/// challenge, every 10th in survival.
		/// </summary>
		private static readonly int ChallengeShowAdTryCount = 5;
		private static readonly int SurvivalShowAdTryCount = 10;

		public GameModel GetGameModel { get { return gameModel; } }

		void Start()
		{
			// ゲームUI側に参照設定
			SingletonMonoBehaviour<GameData>.Instance.Presenter = this;

			gameModel = new GameModel();
			GameMode mode = SingletonMonoBehaviour<GameData>.Instance.PlayGameMode;
			int level = SingletonMonoBehaviour<GameData>.Instance.SelectLevel;
			int stageIdx = SingletonMonoBehaviour<GameData>.Instance.SelectStageIndex;
			ChallengeLevel challengeLevel = SingletonMonoBehaviour<GameData>.Instance.PlayChallengeLevel;

			int time = 0;

			if (mode == GameMode.Survival) {
				SurvivalModeStageData stageData = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(challengeLevel);
				comboTimeData = stageData.comboTimeData;
				time = stageData.time;
				StageStructureData[] orgOrder = stageData.GetStructureDataArray();
				// Sorting by a fresh Guid per element shuffles the stage order on each scene
				// start; StageIndex then indexes this shuffled array.
				StageStructureData[] order =
					orgOrder.OrderBy((i) => System.Guid.NewGuid()).ToArray();
				gameModel.SetSurvivalStageDataOrder(order);
			}

			gameModel.SetGameMode(mode);
			gameModel.SetRemainTime(time);
			gameModel.SetStageLevel(level);
			gameModel.SetStageIndex(stageIdx);
			gameModel.SetChallengeLevel(challengeLevel);

			cameraStartPosition = Camera.main.transform.position;
			stage.Initialize(gameModel);
			playerInput.Initialize(gameModel);
			player.Initialize(gameModel);
			uiPresenter.Initialize(gameModel);
			backGroundSetter.Initialize (gameModel);
			glowEffectController.Initialize (gameModel);

			// ゲーム限定の処理設定
			// ゲームのステートが変更されたら処理
			gameModel.State.Subscribe((state) =>
			{
				switch (state)
				{
					case GameState.Start:
						StartCoroutine(GameStart());
						break;
					case GameState.Play:
						break;
					case GameState.End:
						StartCoroutine(GameEnd());
						break;
					case GameState.Reset:
						StartCoroutine(GameReset());
						break;
					case GameState.Pause:
						break;
				}
			})
			.AddTo(this);

			// プレイヤーの移動方向が設定され、移動できるなら移動する
			IObservable<Vector3> moveDirection = playerInput.Direction
				.Where((_) => gameModel.State.Value == GameState.Play)
				.Where((direction) => direction != Vector3.zero)
				.Select((direction) =>
				{
					// Diagonal input keeps only the x component, so (1,0,-1) becomes (1,0,0) and
					// the player always moves along one axis.
					if (direction.x != 0 && direction.z != 0)
					{
						direction.z = 0;
					}

					return direction;
				});

			// A move is accepted only while playing, when the player is not already moving and the
			// stage reports the target as movable; input during a move is dropped, not queued.
			moveDirection
				.Where((_) => player.IsMoving.Value == false)
				.Where((direction) => stage.IsMovablePanel(player.transform.position, direction))
				.Subscribe((direction) =>
			{
				player.Move(direction);

				Vector3 pos = Camera.main.transform.position;
				float rotateSecond = player.RotateDuration;
				// The camera shifts by the same direction vector, timed with the player's rotation
				// duration.
				Camera.main.transform.DOLocalMove(pos + direction, rotateSecond);
			}).AddTo(this);

			gameModel.SetGameState(GameState.Start);
		}

		void OnDestroy()
		{
			disposables.Clear();

			if (!SingletonMonoBehaviour<GameData>.IsNullInstance) {
				SingletonMonoBehaviour<GameData>.Instance.Presenter = null;
			}
		}

		// ゲーム開始処理
		private IEnumerator GameStart()
		{
			yield return null;

			GameMode gameMode = gameModel.Mode;
			int stageLevel = gameModel.StageLevel.Value;
			int stageIdx = gameModel.StageIndex.Value;

			StageStructureData stageData = null;
			if (gameMode == GameMode.Challenge) {
				stageData = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(stageLevel, stageIdx);
			}
			else if (gameMode == GameMode.Survival) {
				// Survival picks from the shuffled order by StageIndex, which GameEnd advances by
				// one per cleared stage.
				stageData = gameModel.StageDataOrder[stageIdx];
			}

			stage.Setup(stageData);
			player.Setup(stageData);

			gimmickModeProc.SetUp (gameModel, stageData, stage, player);

			Camera.main.transform.position = cameraStartPosition + CalcCameraOffset(stageData);

			// サバイバルモードならプレイ時間を減らしていく
			if (gameModel.Mode == GameMode.Survival) {
				int interval = 1;
				float div = 2f;
				// Ticks every 0.5 s (1 / 2f) and, while playing, lowers the remaining time by 1,
				// so 60 lasts 30 seconds of play; reaching exactly 0 ends the game.
				Observable.Interval(System.TimeSpan.FromSeconds(interval / div))
					.Where((_) => gameModel.State.Value == GameState.Play)
					.Select((time) => gameModel.RemainTime.Value - interval)
					.TakeWhile((time) => gameModel.RemainTime.Value >= 0)
					.Subscribe((time) => {
						gameModel.SetRemainTime(time);
						if (time == 0) {
							gameModel.SetGameState(GameState.End);
						}
					}).AddTo(disposables);
			}

			// プレイヤーが踏んでいるパネルに合わせてパネル取得情報を付け足す
			player.CurrentBottomPanel
				.Where((result) => result.Data != null)
				.Subscribe((result) =>
			{
				// 1文字パネルを消したかどうか
				bool breakOneCharacter = stage.OnPlayerLeavePanel(result, gameModel.FeverModel);
				// Each single-character erase raises the combo and refreshes its timer, adds
				// survival time for that combo count, adds the combo score and updates the best
				// combo.
				if(breakOneCharacter) {
					// ゲームモデルの情報変更
					int combo = gameModel.ComboCount.Value;
					combo++;
					gameModel.SetComboCount(combo);
					gameModel.SetComboTime(comboEffectiveTime);

					// サバイバルモードならゲームの残り時間を増減
					if (gameModel.Mode == GameMode.Survival) {
						int remainTime = gameModel.RemainTime.Value;
						remainTime += comboTimeData.GetComboTime(combo);
						gameModel.SetRemainTime(remainTime);
					}

					int score = gameModel.Score.Value;
					int addScore = ScoreCalculator.CalcComboScore(combo);
					gameModel.SetScore(score + addScore);
					int maxCombo = gameModel.MaxComboCount.Value;
					if (combo > maxCombo) {
						gameModel.SetMaxComboCount(combo);
					}

					// 他のギミック側の処理
					gimmickModeProc.OnPanelErased(result, gameModel.FeverModel);

					// combo is at least 1 here, so the index starts at 0; a combo of 15 gives
					// min(14, 10) = 10, the last file.
					int seIdx = Mathf.Min(combo - 1, ComboSEFileNames.Length - 1);
					string seFile = ComboSEFileNames[seIdx];
					SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot(seFile);
					comboEffect.CreateEffect(combo);
				}
			}).AddTo(disposables);

			// どちらでも残りパネル数は把握
			stage.RemainPanels
				.DistinctUntilChanged()
				.Subscribe((value) =>
			{
				gameModel.SetRemainPanels(value);

				// 残りパネルが尽きたときはゲーム終了
				if(value == 0) {
					// An empty stage is the only clear condition; GameEnd checks the same count to
					// choose clear over game over.
					gameModel.SetGameState(GameState.End);
				}
			}).AddTo(disposables);

			// コンボ時間を減らす処理
			this.UpdateAsObservable().Where((_) => gameModel.ComboTime.Value > 0)
				.Where((_) => gameModel.ComboCount.Value > 0)
				.Subscribe((_) =>
			{
				// Runs every frame regardless of state; once the timer reaches zero or below, the
				// combo drops to 0 and the filters stop further ticks until the next erase.
				float time = gameModel.ComboTime.Value;
				time -= Time.deltaTime;
				if (time <= 0) {
					gameModel.SetComboCount(0);
				}
				gameModel.SetComboTime(time);
			}).AddTo(disposables);

			// BGM再生開始
			// サバイバルモードの場合、現在のステージレベルで再生するBGMが変わる
			int level = gameModel.StageLevel.Value;
			// Survival derives the BGM level from the stage index, e.g. index 12 gives 12 / 10 + 1
			// = 2; the result is also stored as StageLevel.
			level = gameMode == GameMode.Challenge ? level : (gameModel.StageIndex.Value / 10) + 1;
			gameModel.SetStageLevel(level);
			string bgm = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageBgm(level);
			SingletonMonoBehaviour<BGMPlayer>.Instance.Play(bgm);

			// ゲームスタート計上
			int tryCount = gameModel.StageTryCount.Value + 1;
			// Counted on every start, including resets and retries, so the ad check in GameEnd
			// sees each attempt.
			gameModel.SetStageTryCount(tryCount);

			yield return player.PlayEntryAnim();

			// プレイ計上
			if (gameMode == GameMode.Challenge) {
				AnalyticsTracker.SendStagePlay(level, stageIdx + 1);
			}
			// 最初のステージの時のみカウントする
			else if (stageIdx == 0) {
				AnalyticsTracker.SendSurvivalPlay(gameModel.ChallengeLevel.Value);
			}

			gameModel.SetGameState(GameState.Play);
		}

		// ゲーム終了処理
		private IEnumerator GameEnd()
		{
			// disposableはここで解除する
			disposables.Clear();

			// ゲームが終わる条件はゲームクリア or ゲームオーバー
			bool isGameClear = stage.RemainPanels.Value == 0;

			// UI側処理とプレイヤー側処理を並行処理として実行し、両方が終わるまで待つ
			IEnumerator playerAnim = isGameClear ? player.PlayClearAnim() : player.PlayGameOverAnim();
			// Both end animations run in parallel, and the coroutine waits until WhenAll reports
			// both done.
			IObservable<Unit> handleUiAnim = Observable
				.FromCoroutine(_ => uiPresenter.GameEndAnimation(isGameClear));
			IObservable<Unit> handlePlayerAnim = Observable
				.FromCoroutine(_ => playerAnim);
			bool isCompleted = false;
			Observable.WhenAll(handleUiAnim, handlePlayerAnim)
				.Subscribe((_) => isCompleted = true)
				.AddTo(disposables);
			yield return new WaitUntil(() => isCompleted);

			// 広告を挟むかどうかの判定
			// ゲームの終了は連続で行われない＆連続タップ時のみ遷移しないようにガードしているので、
			// リザルト遷移をしてなければ広告再生対象回数の計算には関係ないはず多分
			int showAdInterval = gameModel.Mode == GameMode.Challenge ? ChallengeShowAdTryCount : SurvivalShowAdTryCount;
			// On the fifth challenge start the try count is 5 and 5 % 5 == 0, so the interstitial
			// runs before the transition.
			if (gameModel.StageTryCount.Value % showAdInterval == 0) {
				yield return SingletonMonoBehaviour<AdfurikunUtility>.Instance.PlayInterstitialProc();
			}

			// 遷移処理開始
			if (gameModel.Mode == GameMode.Challenge) {
				if (isGameClear) {
					SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PushScene("GameResultChallenge");
				}
				else {
					gameModel.SetScore(0);
					gameModel.SetMaxComboCount(0);
					gameModel.SetGameState(GameState.Reset);
				}
			}
			else if (gameModel.Mode == GameMode.Survival) {
				ChallengeLevel level = gameModel.ChallengeLevel.Value;
				SurvivalModeStageData data = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(level);

				// The last survival stage ends in the result scene whether cleared or not; e.g.
				// with stageCount 30, index 29 is final.
				bool isGameFinal = (gameModel.StageIndex.Value + 1) == data.stageCount;
				if (isGameFinal) {
					SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PushScene("GameResultSurvival");
				}
				else {
					if (isGameClear) {
						// 消し切ったが、まだステージは残っている
						int nextIndex = gameModel.StageIndex.Value + 1;
						// Remaining time is not reset, so it carries over to the next survival
						// stage.
						gameModel.SetStageIndex(nextIndex);
						gameModel.SetGameState(GameState.Reset);
					}
					else {
						// ゲームオーバー
						SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PushScene("GameResultSurvival");
					}
				}
			}

		}

		// ゲームリセット
		private IEnumerator GameReset()
		{
			yield return null;

			// Clears combo and gimmick state but keeps score, try count and remaining time.
			gameModel.SetComboCount(0);
			gameModel.SetComboTime(0);
			gameModel.FeverModel.Initialize();
			gameModel.SetGameState(GameState.Start);
		}

		// カメラ初期位置からのステージ開始位置までのオフセットを計算する
		private Vector3 CalcCameraOffset(StageStructureData stageData)
		{
			int x = stageData.startRow;
			int z = stageData.startColumn;
			// The start row maps to world x and the start column to z, each scaled by
			// Panel.Length; row 2, column 3 gives (2·L, 0, 3·L).
			return new Vector3(x * Panel.Length, 0, z * Panel.Length);
		}
	}
}
