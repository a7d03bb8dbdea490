/*
 * Drives challenge and survival play, pause, rewarded and interstitial ads, score and style
 * screens, volume saving, the scene stack and dialogs through Play script commands. Results are
 * checked on dumped text, the loaded-scenes line and GameModel values. The helpers share one path:
 * Title starts the game and reaches the title screen, optionally marking challenge stages cleared.
 * Survival or Challenge then enters a mode, and ClearStage finishes a survival stage. Saved data
 * is checked by running "pause on" to save, then Play.Restart. The "Game" collection keeps these
 * tests serial because they share static engine state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelvaBex.Host;
using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace TelvaBex.Tests
{
	/// <summary>
	/// Survival, pause, rewarded ad, score screens, style setting, volumes, scene navigation and dialogs.
	/// </summary>
	[Collection("Game")]
	public class ModesTests
	{
		/// <summary>
		/// Read on every access, so it always follows the model currently held by GameData.
		/// </summary>
		static GameModel Model => GameData.Instance.GetGameModel;

		// タイトルまで進め、必要ならチャレンジのステージをクリア済みにする
		static void Title(params (int level, int stage)[] cleared)
		{
			Play.Start();
			Play.Run("gui ゲーム開始", "wait 4");
			// Marking a stage cleared unlocks survival difficulties: (1, 1) opens the first one,
			// and the tests add (1, 3) to open the second.
			foreach (var (level, stage) in cleared)
				ScoreDataHolder.Instance.GetHiScoreData(level, stage).SetFlagment(ChallengeAchievementOrder.Clear, true);
		}

		/// <summary>
		/// The button index picks the difficulty, and the 5 s wait lets the first stage begin.
		/// </summary>
		static void Survival(int button = 1) => Play.Run("click SurvivalButton", "wait 3", "click SelectButton " + button, "wait 5");

		static void Challenge() => Play.Run("click ChallengeButton", "wait 3", "click StageButton", "wait 5");

		// どのサバイバルのステージも right left で消し切れる
		static string ClearStage() => Play.Run("swipe right", "wait 0.5", "swipe left", "wait 4");

		/// <summary>
		/// The dump's second line lists the loaded scenes, as "scenes: Boot, Common, ...".
		/// </summary>
		static string Scenes => Play.Run("dump").Split('\n')[1];

		[Fact]
		public void SurvivalSelectListsTheDifficultiesAndLocksThoseNotYetEarned()
		{
			Title((1, 1));
			var list = Play.Run("click SurvivalButton", "wait 3", "dump");
			foreach (var text in new[] { "ModeHeader: HARD", "TimeLimit: TIME LIMIT 60", "StageCount: STAGE 3", "UnlockCondition: COMPLETE\nLEVEL 1  STAGE 3" })
				Assert.Contains(text, list);
			Assert.DoesNotContain("TIME LIMIT 50", list);
			// A locked difficulty has no clickable button, so the driver reports "no button".
			Assert.Contains("no button", Play.Run("click SelectButton 2"));
			Play.Run("click SelectButton", "wait 5");
			Assert.Equal(GameMode.Survival, Model.Mode);
			Assert.Equal(ChallengeLevel.EASY, Model.ChallengeLevel.Value);
		}

		[Fact]
		public void SurvivalClockRunsAtTwoUnitsASecondEarnsComboTimeAndMovesStageByStage()
		{
			Title((1, 1));
			Survival();
			int start = Model.RemainTime.Value;
			Play.Run("wait 1");
			// One second costs two units of clock.
			Assert.Equal(start - 2, Model.RemainTime.Value);
			Assert.Contains("AdditionalTime(Clone): +1", Play.Run("swipe right", "wait 0.3", "dump"));
			// one more tick (-1) and the bonus (+1)
			Assert.Equal(start - 2, Model.RemainTime.Value);
			// Clearing the stage advances the zero-based StageIndex to 1, shown as stage 2 of 3.
			Assert.Contains("StageText: STAGE 2 / 3", Play.Run("swipe left", "wait 4", "dump"));
			Assert.Equal(1, Model.StageIndex.Value);
			Play.Run("wait 40");
			// Forty seconds at two units a second is far more than what is left of 60, so the
			// clock stops at 0 rather than going negative, and the result scene loads.
			Assert.Equal(0, Model.RemainTime.Value);
			Assert.EndsWith("GameResultSurvival", Scenes);
		}

		[Fact]
		public void SurvivalResultKeepsBestsAndStarsAndRetriesOrReturnsToSelect()
		{
			Title((1, 1));
			Survival();
			var order = Model.StageDataOrder.ToArray();
			// 一つもクリアしないで諦めると星はない
			Assert.Contains("ResultContents: 0\n0\n0", Play.Run("click PauseButton", "frames 1", "click RetryButton", "wait 8", "dump"));
			var easy = ScoreDataHolder.Instance.GetHiScoreData(ChallengeLevel.EASY);
			Assert.Equal(0, easy.Flagments);
			Play.Run("click RetryButton", "frames 2");
			// Retrying resets the stage index, a 60-unit clock and the score, and keeps the same
			// stage order.
			Assert.Equal((0, 60, 0), (Model.StageIndex.Value, Model.RemainTime.Value, Model.Score.Value));
			Assert.Equal(order, Model.StageDataOrder);

			Play.Run("wait 4");
			ClearStage();
			ClearStage();
			var result = ClearStage() + Play.Run("wait 4", "dump");
			Assert.Contains("StageInfo: SURVIVAL\nEASY", result);
			// Clearing all three stages gives a score of 1020, the same best and 3 stages, which
			// unlocks every survival flag.
			Assert.Contains("ResultContents: 1020\n1020\n3", result);
			Assert.Contains("ResultSurvival EASY : 3", result);
			Assert.True(easy.IsAllFlagmentUnlocked());
			// the cleared stage 1-1's star and the three survival stars
			Assert.Equal(4, GameData.Instance.StarCount.Value);

			var weaker = Play.Run("click RetryButton", "wait 4", "click PauseButton", "frames 1", "click RetryButton", "wait 8", "dump");
			// A weaker run shows 0 now, keeps the 1020 best, and leaves the earned flags (7)
			// unchanged.
			Assert.Contains("ResultContents: 0\n1020\n0", weaker);
			Assert.Equal(7, easy.Flagments);
			Play.Run("click SelectButton", "wait 4");
			Assert.Equal("scenes: Boot, Common, SurvivalSelect", Scenes);

			Play.Run("pause on");
			Play.Restart();
			Play.Run("gui ゲーム開始", "wait 4");
			easy = ScoreDataHolder.Instance.GetHiScoreData(ChallengeLevel.EASY);
			// After saving and restarting, the best score, stage count and flags come back as they
			// were.
			Assert.Equal((1020, 3, 7), (easy.HiScore, easy.ClearStage, easy.Flagments));
		}

		[Fact]
		public void PauseFreezesTimeThenPlaysRetriesOrSelects()
		{
			Title();
			Challenge();
			var menu = Play.Run("click PauseButton", "frames 1", "dump");
			foreach (var text in new[] { "StageInfo: CHALLENGE\nLEVEL 1  STAGE 1", "RetryText: RETRY", "SelectText: SELECT STAGE", "RequirementText2: スコア 300 以上" })
				Assert.Contains(text, menu);
			Play.Run("wait 2");
			// Two seconds into the pause, time scale is still 0 and the state is still Pause.
			Assert.Equal((0f, GameState.Pause), (Time.timeScale, Model.State.Value));
			Play.Run("click PlayButton", "frames 1");
			Assert.Equal((1f, GameState.Play), (Time.timeScale, Model.State.Value));
			Play.Run("swipe right", "wait 1");
			Assert.True(Model.Score.Value > 0);
			Assert.Contains("GameEndText: GAMEOVER", Play.Run("click PauseButton", "frames 1", "click RetryButton", "wait 0.5", "dump"));
			// Challenge retry shows GAMEOVER, then replays stage 1-1 from a score of 0.
			Assert.Contains("PlayStage 1 - 1", Play.Run("wait 6"));
			Assert.Equal(0, Model.Score.Value);
			Play.Run("click PauseButton", "frames 1", "click SelectButton", "wait 3");
			// Leaving for the select screen restores a time scale of 1.
			Assert.Equal(("scenes: Boot, Common, ChallengeSelect", 1f), (Scenes, Time.timeScale));

			// サバイバル: 難易度の見出し、時計が止まる、GIVE UP でリザルトへ
			Title((1, 1));
			Survival();
			menu = Play.Run("click PauseButton", "frames 1", "dump");
			foreach (var text in new[] { "StageInfo: SURVIVAL\nEASY", "RetryText: GIVE UP", "SelectText: SELECT DIFFICULTY", "RequirementText1: スコア 300 以上" })
				Assert.Contains(text, menu);
			int time = Model.RemainTime.Value;
			Play.Run("wait 3");
			// The survival clock does not move while paused.
			Assert.Equal(time, Model.RemainTime.Value);
			Play.Run("click RetryButton", "wait 6");
			Assert.EndsWith("GameResultSurvival", Scenes);
		}

		[Fact]
		public void RewardedAdFromTheGameStartsFever()
		{
			Title();
			Challenge();
			Play.Run("click AdButton", "frames 1");
			// The ad button overlays the watch-ad scene and freezes time.
			Assert.Equal(("scenes: Boot, Common, Game, GameWatchAd", 0f), (Scenes, Time.timeScale));
			Play.Run("click AdViewPanel", "frames 1");
			// Closing the panel without watching returns to play with time running.
			Assert.Equal(("scenes: Boot, Common, Game", 1f, GameState.Play), (Scenes, Time.timeScale, Model.State.Value));
			var ad = Play.Run("click AdButton", "frames 1", "click WatchAdButton", "wait 2");
			Assert.Contains("Ad: reward", ad);
			Assert.Contains("PlayRewardAd 1 - 1 (Challenge)", ad);
			Assert.Equal(("scenes: Boot, Common, Game", 1f), (Scenes, Time.timeScale));
			// Watching the rewarded ad resumes play in fever mode.
			Assert.Equal(GimmickModeModel.PlayMode.Fever, Model.FeverModel.Mode.Value);
			// The fever colour is one of the game's panel colours.
			Assert.Contains(Model.FeverModel.Panel.Value, Assets.Colours);
			// フィーバー中は広告ボタンが効かない
			Play.Run("click AdButton", "frames 1");
			Assert.Equal("scenes: Boot, Common, Game", Scenes);
		}

		[Fact]
		public void PauseManagerNestsPausesOverOneZeroTimeScale()
		{
			Title();
			var pause = PauseManager.Instance;
			pause.Pause();
			pause.Pause();
			Assert.Equal((true, true, 0f), (pause.IsPause(), pause.PauseCheck(), Time.timeScale));
			pause.UnPause();
			// IsPause stays true until every Pause has a matching UnPause, while PauseCheck drops
			// after the first UnPause.
			Assert.Equal((true, false, 0f), (pause.IsPause(), pause.PauseCheck(), Time.timeScale));
			pause.UnPause();
			Assert.Equal((false, 1f), (pause.IsPause(), Time.timeScale));
			pause.UnPause();
			// An extra UnPause leaves the time scale at 1.
			Assert.Equal(1f, Time.timeScale);
			pause.Pause();
			pause.Pause();
			pause.Pause();
			// UnPause(true) clears all three nested pauses at once.
			pause.UnPause(true);
			Assert.Equal((false, false, 1f), (pause.IsPause(), pause.PauseCheck(), Time.timeScale));
		}

		[Fact]
		public void ScoreScreensShowLevelsStagesAndDifficultiesAndPage()
		{
			Title();
			var stage = ScoreDataHolder.Instance.GetHiScoreData(1, 1);
			(stage.HiScore, stage.MaxCombo) = (500, 3);
			// With every flag of 1-1 set, level 1 shows 3 of its 9 stars.
			stage.SetAllUnlocked();
			var easy = ScoreDataHolder.Instance.GetHiScoreData(ChallengeLevel.EASY);
			(easy.HiScore, easy.ClearStage) = (700, 2);
			easy.SetFlagment(SurvivalAchievementOrder.ClearFirstBorder, true);
			// Two border flags on EASY give 2 survival stars.
			easy.SetFlagment(SurvivalAchievementOrder.ClearSecondBorder, true);

			var score = Play.Run("click ScoreButton", "wait 3", "dump");
			foreach (var text in new[] { "ChallengeTotal: 500", "LevelText: LEVEL 1\nLevelStarCount: 3 / 9", "LevelText: LEVEL 2\nLevelStarCount: 0 / 9",
				"SurvivalStars: 2 / 9", "ModeHeader: EASY\nHiScore: 700\nClearStage: 2" })
				Assert.Contains(text, score);

			var detail = Play.Run("click LevelButton", "frames 1", "click DetailButton", "dump");
			Assert.Contains("scenes: Boot, Common, Score, ScoreChallengeDetail", detail);
			Assert.DoesNotContain("LevelText", detail);
			foreach (var text in new[] { "LevelHeader: LEVEL 1", "LevelStars: 3 / 9", "StageHeader: STAGE 1\nHiScore: 500\nMaxCombo: 3", "RequirementText2: スコア 300 以上" })
				Assert.Contains(text, detail);
			var rows = Object.FindObjectsOfType<ScoreChallengeModeContents>();
			// The first stage row shows both icons; the second, with no flags, shows neither.
			Assert.True(rows[0].CompleteIcon.activeSelf && rows[0].PerfectIcon.activeSelf);
			Assert.False(rows[1].CompleteIcon.activeSelf || rows[1].PerfectIcon.activeSelf);
			Assert.Contains("LevelText: LEVEL 1", Play.Run("click FrontPanel", "click BackButton", "frames 1", "dump"));

			var pages = Object.FindObjectOfType<MovePageView>();
			Play.Run("click RightButton", "wait 1");
			// The right button pages forward to index 1, and a left flick returns to 0.
			Assert.Equal(1, pages.CurrentIndex);
			Play.Run("flick left", "wait 1");
			Assert.Equal(0, pages.CurrentIndex);
			Assert.Contains("RequirementText2: スコア 600 以上", Play.Run("click DetailButton", "dump"));
		}

		[Fact]
		public void StyleSettingChoosesAnUnlockedStyleForTheCubeAndPanels()
		{
			Title();
			// Three stars unlock styles needing 3, so only costlier ones still show a requirement.
			GameData.Instance.SetStarCount(3);
			var list = Play.Run("click StyleButton", "frames 1", "dump");
			foreach (var style in Assets.Styles.textureDataList)
				Assert.Contains("StyleName: " + style.styleName, list);
			Assert.Contains("RequireStars: ×6", list);
			Assert.DoesNotContain("RequireStars: ×3", list);
			Play.Run("click StyleSelectButton 3");
			// Button 3 is still locked, so the selection stays DEFAULT.
			Assert.Equal("DEFAULT", GameData.Instance.SelectedTextureData.Value.styleName);
			Play.Run("click StyleSelectButton 2");
			var back = Play.Run("click BackButton", "frames 1");
			Assert.Contains("SelectedStyle STRIPE", back);
			Assert.Equal("scenes: Boot, Common, Title", Scenes);

			Play.Run("pause on");
			Play.Restart();
			Play.Run("gui ゲーム開始", "wait 4");
			var stripe = GameData.Instance.SelectedTextureData.Value;
			Assert.Equal("STRIPE", stripe.styleName);
			Challenge();
			int id = Shader.PropertyToID("_MainTex");
			var textures = Object.FindObjectsOfType<MeshRenderer>().Select(r =>
			{
				var block = new MaterialPropertyBlock();
				r.GetPropertyBlock(block);
				return block.GetTexture(id);
			}).Where(t => t != null).ToList();
			// At least seven mesh renderers carry the saved STRIPE texture through their property
			// blocks.
			Assert.True(textures.Count >= 7);
			Assert.All(textures, t => Assert.Same(stripe.texture, t));
		}

		[Fact]
		public void VolumeSlidersSetTheSoundAndAreKept()
		{
			// 入力の終わりでアプリを離れ、一時停止でセーブされる
			Play.Start();
			// Play.Main runs the whole script as one input. Moving a slider plays a sound effect.
			Assert.Contains("Audio: one shot se004", Play.Main("gui ゲーム開始\nwait 4\nslider BgmSlider 0.3\nslider SeSlider 0.5\n"));
			Assert.Equal(0.3f, BGMPlayer.Instance.MasterVolume, 3);
			Assert.Equal(0.5f, SEPlayer.Instance.SEMasterVolume, 3);
			Play.Restart();
			Play.Run("gui ゲーム開始", "wait 4");
			var sliders = Object.FindObjectsOfType<Slider>().ToDictionary(s => s.name, s => s.value);
			// After restart, the sliders show the saved volumes.
			Assert.Equal(0.3f, sliders["BgmSlider"], 3);
			Assert.Equal(0.5f, sliders["SeSlider"], 3);
		}

		[Fact]
		public void ScenesPushPopGoBackAndEveryThirdChangeShowsAnInterstitial()
		{
			Title((1, 1));
			Play.Run("click StyleButton", "frames 1");
			Assert.Equal("scenes: Boot, Common, Title, StyleSetting", Scenes);
			Play.Run("click BackButton", "frames 1");
			Assert.Equal("scenes: Boot, Common, Title", Scenes);
			// タイトルに戻っても流れている曲は続く
			Assert.DoesNotContain("stop bgm001", Play.Run("click ScoreButton", "wait 3", "click BackButton", "wait 3"));
			Assert.Equal("scenes: Boot, Common, Title", Scenes);

			Play.Run("click SurvivalButton", "wait 3");
			for (int i = 1; i <= 3; i++)
			{
				var change = Play.Run("click SelectButton", "wait 5", "click PauseButton", "frames 1", "click SelectButton", "frames 1");
				// Only the third scene change plays an interstitial.
				Assert.Equal(i == 3, change.Contains("Ad: interstitial"));
				// No wait follows the third change, so the request below arrives while the ad is
				// still showing.
				if (i < 3) Play.Run("wait 3");
			}
			// 広告中に頼まれた遷移は捨てられる
			CustomSceneSequencer.Instance.StartChangeScene(Assets.ScoreScenes);
			Play.Run("wait 4");
			Assert.Equal("scenes: Boot, Common, SurvivalSelect", Scenes);
			// 広告サービスがなくても遷移する
			Object.Destroy(Object.FindObjectOfType<AdfurikunUtility>().gameObject);
			Play.Run("frames 1");
			CustomSceneSequencer.Instance.StartChangeScene(Assets.ScoreScenes);
			Play.Run("wait 4");
			Assert.Equal("scenes: Boot, Common, Score", Scenes);
		}

		[Fact]
		public void StackedDialogsAnswerOnlyOnTopAndTheBackButtonCancels()
		{
			Title();
			var results = new List<string>();
			void Open(string name) => DialogManager.Instance.CreateDialog(Assets.ModeDialog,
				new DialogElement { header = name, callback = r => results.Add(name + " " + r) });
			Open("first");
			Open("second");
			// Inputs before the wait change nothing: neither the first dialog's OK button nor the
			// back button.
			Play.Run("click OKButton 1", "click DialogBackButton");
			Assert.Empty(results);
			Play.Run("wait 1", "click DialogBackButton", "click DialogBackButton");
			// Back cancels from the top down: second first, then first.
			Assert.Equal(new[] { "second Cancel", "first Cancel" }, results);
			Assert.DoesNotContain("DialogBackButton", Play.Run("dump"));

			Open("third");
			Open("fourth");
			DialogManager.Instance.DestroyAllDialog();
			Assert.DoesNotContain("DialogBackButton", Play.Run("frames 1", "dump"));
			Assert.Empty(Object.FindObjectsOfType<ModeUnclokedDialog>());
			// DestroyAllDialog removes the dialogs without calling their callbacks, so only the
			// two earlier results remain.
			Assert.Equal(2, results.Count);
		}

		[Fact]
		public void ComboTimeBonusFollowsTheTableThenTheIntervalAndTheClockStopsAt999()
		{
			Title((1, 1));
			var table = StageDataHolder.Instance.GetStageData(ChallengeLevel.EASY).comboTimeData;
			var bonus = new[] { 0, 5, 6, 20, 25, 27 }.Select(table.GetComboTime);
			// For EASY, combo counts 0, 5, 6, 20, 25 and 27 give bonuses of 0, 5, 0, 15, 10 and 0.
			Assert.Equal(new[] { 0, 5, 0, 15, 10, 0 }, bonus);

			Survival();
			Model.SetRemainTime(1200);
			// A remaining time of 1200 is displayed as 999.
			Assert.Contains("TimeText: 999", Play.Run("frames 1", "dump"));
		}

		[Fact]
		public void TheRandomGridStageIsPlayable()
		{
			Title((1, 1), (1, 3));
			Survival(2);
			var order = Model.StageDataOrder.ToArray();
			// The random grid stage is the one with no stage data in the order.
			int randomIndex = Array.FindIndex(order, s => s.stageData == null);
			for (int i = 0; i < randomIndex; i++) ClearStage();
			Assert.Equal(randomIndex, Model.StageIndex.Value);
			Assert.True(Model.RemainPanels.Value > 0);
			var player = Object.FindObjectOfType<Player>().transform;
			var start = player.position;
			foreach (var way in new[] { "right", "up", "left", "down" })
				if (player.position == start) Play.Run("swipe " + way, "wait 1");
			Assert.NotEqual(start, player.position);
		}
	}
}
