/*
 * Drives challenge mode end to end: each test starts play through Play.Start, feeds text commands
 * (gui, click, swipe, flick, key, wait, dump) to Play.Run and checks the text it returns, such as
 * sound names, labels and the scene list, together with live objects found in the scene. Select
 * opens stage select with the given progress written into GameData, and Game goes on from there to
 * press a stage button and return GameData's game model. The tests read and change the same
 * GameData.Instance and ScoreDataHolder.Instance.
 */
using System.Linq;
using MK.Glow;
using TelvaBex.Host;
using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TelvaBex.Tests
{
	/// <summary>
	/// In the "Game" xUnit collection these tests run one at a time, never alongside each other.
	/// </summary>
	[Collection("Game")]
	public class ChallengeTests
	{
		// タイトルからステージ選択へ (進行度はセーブデータにあったものとして置く)
		static string Select(int level = 1, int stage = 1, bool debug = true)
		{
			// With debug the title is left through its GUI start button; without it an empty
			// string is passed in that command's place.
			Play.Start(debug);
			Play.Run(debug ? "gui ゲーム開始" : "", "wait 4");
			// Level and stage are written after the title wait and before ChallengeButton is
			// clicked, so stage select opens on that progress.
			GameData.Instance.CurrentLevel = level;
			GameData.Instance.CurrentStage = stage;
			return Play.Run("click ChallengeButton", "wait 4", "dump");
		}

		// 選択画面の N 番目のボタンでステージを始める
		static GameModel Game(int level, int stage, bool debug = true)
		{
			Select(level, stage, debug);
			// Stage buttons are numbered from 1, so stage picks the button of the same number; the
			// model is read after five seconds of play.
			Play.Run($"click StageButton {stage}", "wait 5");
			return GameData.Instance.GetGameModel;
		}

		static StageSelectButton[] Buttons(StageSelectView page) => page.GetComponentsInChildren<StageSelectButton>();

		static StageSelectView CurrentPage()
		{
			var pages = Object.FindObjectOfType<MovePageView>();
			// Read fresh on each call, because flicks and arrow clicks change CurrentIndex.
			return pages.Contents[pages.CurrentIndex].GetComponent<StageSelectView>();
		}

		/// <summary>
		/// One flag per stage button in child order: {true, false, false} means only stage 1 can be
		/// chosen.
		/// </summary>
		static bool[] Playable(StageSelectView page) => Buttons(page).Select(b => b.SelectButton.interactable).ToArray();

		static Color Star(int n) => GameObject.Find("Star" + n).GetComponent<Image>().color;

		/// <summary>
		/// Clears level 1 stage 1: the right swipe erases its first panel and the left swipe its
		/// second (as the swipe test shows), and the last six seconds reach the result scene. It is
		/// split on '|' into separate Run commands.
		/// </summary>
		const string Stage1Run = "swipe right|wait 1|swipe left|wait 6";

		[Fact]
		public void SelectShowsUnlockedStagesAndStartsTheChosenOne()
		{
			// A fresh level 1 shows no arrows and only stage 1 unlocked.
			var select = Select();
			Assert.Contains("LevelHeader: LEVEL 1", select);
			Assert.DoesNotContain("Arrow", select);
			Assert.Equal(new[] { true, false, false }, Playable(CurrentPage()));
			// 一つのレベルしかないのでフリックしても何も起きない
			Assert.DoesNotContain("se004", Play.Run("flick left", "flick right"));

			Assert.Contains("StageText: LEVEL 1  STAGE 1", Play.Run("click StageButton", "wait 5", "dump"));
			Play.Run(Stage1Run.Split('|'));
			// This button sequence leads back to stage select, where stage 2 is now open and stage
			// 1 shows both its clear and complete icons.
			Play.Run("click OKButton", "wait 2", "click DialogBackButton", "wait 1", "click SelectButton", "wait 5");
			var page = CurrentPage();
			Assert.Equal(new[] { true, true, false }, Playable(page));
			Assert.True(Buttons(page)[0].ClearIcon.activeSelf && Buttons(page)[0].CompleteIcon.activeSelf);
			Assert.False(Buttons(page)[1].ClearIcon.activeSelf);
			Assert.Contains("StageText: LEVEL 1  STAGE 2", Play.Run("click StageButton 2", "wait 5", "dump"));
		}

		[Fact]
		public void ArrowsAndFlicksWrapOverTheUnlockedLevels()
		{
			// With level 2 reached, select opens on LEVEL 2 with a right arrow, and that page
			// again offers only stage 1.
			var select = Select(2, 1);
			Assert.Contains("LevelHeader: LEVEL 2", select);
			Assert.Contains("[button] RightArrow", select);
			Assert.Equal(new[] { true, false, false }, Playable(CurrentPage()));

			// 右へのフリックは前のレベル: 入ってくるページにレベル 1 の全ステージ
			Assert.Contains("se004", Play.Run("flick right", "wait 1"));
			// The level 1 page, now behind the progress, has all three stages open.
			Assert.Equal("LEVEL 1", CurrentPage().GetComponentInChildren<Text>().text);
			Assert.Equal(new[] { true, true, true }, Playable(CurrentPage()));
			// 右矢印で次へ: 解放済みの二つのレベルを回る
			Play.Run("click RightArrow", "wait 1");
			// From level 1 the right arrow goes back to LEVEL 2.
			Assert.Equal("LEVEL 2", CurrentPage().GetComponentInChildren<Text>().text);
		}

		[Fact]
		public void SwipesRollTheCubeAndErasingEveryPanelCompletesTheStage()
		{
			Game(1, 1);
			// 下は壁、左はグリッドの外
			Assert.DoesNotContain("se007", Play.Run("swipe down", "swipe left", "wait 1"));
			// The first erase scores 100 with an empty combo text; the second, at combo 2, adds
			// 240 for 340 in all and completes the stage, so this stage has exactly two panels.
			var first = Play.Run("swipe right", "wait 1", "dump");
			Assert.Contains("one shot se010", first);
			Assert.Contains("ScoreText: 100", first);
			Assert.Contains("ComboCountText: \n", first);
			var last = Play.Run("swipe left", "wait 1", "dump");
			Assert.Contains("one shot se011", last);
			Assert.Contains("ComboCountText: 2", last);
			Assert.Contains("ScoreText: 340", last);
			Assert.Contains("GameEndText: COMPLETE", last);
			// Five more seconds add the challenge result scene after Game in the scene list.
			Assert.Contains("scenes: Boot, Common, Game, GameResultChallenge", Play.Run("wait 5", "dump"));
		}

		[Fact]
		public void ResultShowsScoresStarsUnlocksAndPlaysTheNextStage()
		{
			Game(1, 1);
			var result = Play.Run(Stage1Run.Split('|').Append("dump").ToArray());
			Assert.Contains("StageInfo: CHALLENGE\nLEVEL 1  STAGE 1", result);
			// The three lines are this run's score, the best score and the top combo: 340, 340 and
			// 2.
			Assert.Contains("ResultContents: 340\n340\n2", result);
			Assert.Contains("Header: MODE UNLOCKED!\nContents: SURVIVAL MODE\n<EASY>", result);
			Assert.All(new[] { 1, 2, 3 }, n => Assert.Equal(Assets.StarOn.color, Star(n)));
			// Clearing moves progress on to stage 2, and all three stars count.
			Assert.Equal(2, GameData.Instance.CurrentStage);
			Assert.Equal(3, GameData.Instance.StarCount.Value);

			// 星 3 つで STRIPE が解放され、OK でスタイル設定へ
			Assert.Contains("Contents: STRIPE", Play.Run("click OKButton", "wait 2", "dump"));
			Assert.Contains("scenes: Boot, Common, Game, GameResultChallenge, StyleSetting", Play.Run("click OKButton", "wait 1", "dump"));
			Play.Run("click BackButton", "wait 1");

			// The two requirement lines are the borders for stars 2 and 3; 340 is at least 300 and
			// combo 2 is at least 2, so both were earned. FrontPanel hides them again.
			var stars = Play.Run("click ArchieveStar", "dump");
			Assert.Contains("RequirementText2: スコア 300 以上", stars);
			Assert.Contains("RequirementText3: 最大コンボ 2 以上", stars);
			Assert.DoesNotContain("RequirementText", Play.Run("click FrontPanel", "dump"));
			var next = Play.Run("click NextButton", "wait 4", "dump");
			// The newline after Game checks that Game ends the scene list, so the result scene is
			// gone.
			Assert.Contains("scenes: Boot, Common, Game\n", next);
			Assert.Contains("StageText: LEVEL 1  STAGE 2", next);
			Assert.Contains("ScoreText: 0", next);
		}

		[Fact]
		public void PanelsEraseOnTheirOwnColourOnceAndOnAnyColourInFever()
		{
			Game(1, 1);
			var stage = Object.FindObjectOfType<Stage>();
			var model = new GimmickModeModel();
			PanelData red = Assets.Colours[0], blue = Assets.Colours[1];
			// Leave calls Stage.OnPlayerLeavePanel directly with a bottom face colour and a grid
			// position, bypassing swipes; true means a panel was erased.
			bool Leave(PanelData face, int x, int z) => stage.OnPlayerLeavePanel(new PanelResult { Name = "Bottom", Data = face, Position = new Vector3(x, 0, z) }, model);

			// The panel at (1, 1) erases only for blue, and only once; red at (0, 0) and at (4, 4)
			// gives false.
			Assert.False(Leave(red, 1, 1));
			Assert.True(Leave(blue, 1, 1));
			Assert.Equal(1, stage.RemainPanels.Value);
			Assert.False(Leave(blue, 1, 1));
			Assert.False(Leave(red, 0, 0));
			Assert.False(Leave(red, 4, 4));

			// With fever forced for red on this model, red erases at (0, 1), the last of the two
			// panels.
			GimmickModeProc.ForceFeverMode(red, model);
			Assert.True(Leave(red, 0, 1));
			Assert.Equal(0, stage.RemainPanels.Value);
			Assert.Contains("GameEndText: COMPLETE", Play.Run("wait 1", "dump"));
		}

		[Fact]
		public void ComboScoresGrowAndFiveSameColourErasesStartTenSecondsOfFever()
		{
			var model = Game(1, 2);
			var fever = model.FeverModel;
			Play.Run("swipe right", "wait 0.5", "swipe right", "wait 0.5", "swipe up", "wait 0.5", "swipe up", "wait 0.5");
			// Four erases half a second apart reach combo 4 and fill the gauge to 0.8, which is
			// 0.2 per combo.
			Assert.Equal(4, fever.ComboCount.Value);
			Assert.Equal(0.8f, GameObject.Find("Gauge").GetComponent<Image>().fillAmount, 3);

			// The fifth erase fills the gauge: fever starts, the fever combo count resets to 0 and
			// the score reaches 2040.
			var start = Play.Run("swipe left", "wait 0.4", "dump");
			Assert.Contains("se026", start);
			Assert.Contains("ComboWordText: GREAT", start);
			Assert.Equal(2040, model.Score.Value);
			Assert.Equal(GimmickModeModel.PlayMode.Fever, fever.Mode.Value);
			Assert.Equal(0, fever.ComboCount.Value);
			Assert.NotNull(GameObject.Find("GaugeFlash"));
			Assert.True(Object.FindObjectOfType<MKGlowFree>().GlowIntensityInner > 0.5f);
			Assert.NotNull(GameObject.Find("FeverBackGround(Clone)"));
			// 輪ごとに塗り替え (ワイプのエフェクトが外へ広がる)
			int Wipes() => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "WipeOutEffect(Clone)");
			// WipeOutEffect clones are counted twice, 0.2 s apart, and the count must grow.
			int ring0 = Wipes();
			Play.Run("wait 0.2");
			Assert.True(Wipes() > ring0);

			// コンボは 3 秒で切れる
			Play.Run("wait 3");
			// This is 3.6 s after the fifth erase (0.4 + 0.2 + 3), and it is the game model's
			// combo that is checked.
			Assert.Equal(0, model.ComboCount.Value);
			Play.Run("wait 8.5");
			// At 12.1 s after the fifth erase (3.6 + 8.5) fever is over: Normal mode, glow back to
			// 0.4, and neither the gauge flash nor the fever background remains.
			Assert.Equal(GimmickModeModel.PlayMode.Normal, fever.Mode.Value);
			Assert.Equal(0.4f, Object.FindObjectOfType<MKGlowFree>().GlowIntensityInner, 3);
			Assert.Null(GameObject.Find("GaugeFlash"));
			Assert.Null(GameObject.Find("FeverBackGround(Clone)"));
		}

		[Fact]
		public void SpeedUpRotateAndWarpPanelsActOnTheCube()
		{
			var model = Game(2, 1);
			var player = Object.FindObjectOfType<Player>();
			// The first roll lands on a speed-up panel: se024 plays, SpeedUp mode starts and a
			// roll takes 0.2 s.
			Assert.Contains("se024", Play.Run("swipe right", "wait 1"));
			Assert.Equal(GimmickModeModel.PlayMode.SpeedUp, model.FeverModel.Mode.Value);
			Assert.Equal(0.2f, player.RotateDuration);

			var view = player.GetComponentInChildren<PlayerView>().transform;
			// Rotations are compared by what they do to (1, 2, 3) under Vector3's approximate ==,
			// which holds even if q and -q, the same rotation, come out, and tolerates float
			// error.
			var axes = new Vector3(1, 2, 3);
			Play.Run("swipe right", "wait 1");
			var before = view.localRotation;
			// 上へ転がり (x 軸まわり 90°)、回転パネルで縦軸まわりに 90°
			Assert.Contains("se023", Play.Run("swipe up", "wait 1"));
			Assert.True(Quaternion.AngleAxis(90f, Vector3.up) * Quaternion.Euler(90f, 0f, 0f) * before * axes == view.localRotation * axes);

			var warp = Play.Run("swipe up", "wait 1", "swipe left", "wait 1", "swipe up", "wait 3");
			Assert.Contains("se021", warp);
			Assert.Contains("se022", warp);
			// The warp run leaves the cube at local (0, 0.5, 1); one roll down from there erases
			// the last panel.
			Assert.True(new Vector3(0, 0.5f, 1) == player.transform.localPosition);
			Play.Run("swipe down", "wait 1");
			Assert.Equal(0, model.RemainPanels.Value);
		}

		[Fact]
		public void TheCKeyEndsTheStageInDevelopmentBuildsAndEveryFifthTryShowsAnAd()
		{
			Game(1, 2, false);
			// With debug false, C does not end the stage, so no GameEndText appears.
			Assert.DoesNotContain("GameEndText", Play.Run("key C", "wait 1", "dump"));

			Game(1, 2);
			// In a development build C ends stage 1-2 on every try; of five tries in a row, only
			// the fifth shows an interstitial ad.
			for (int tryCount = 1; tryCount <= 5; tryCount++)
			{
				var end = Play.Run("key C", "wait 5");
				Assert.Contains("ClearStage 1 - 2", end);
				Assert.Equal(tryCount == 5, end.Contains("Ad: interstitial"));
				Play.Run("click RetryButton", "wait 3");
			}
		}

		[Fact]
		public void StarsFollowTheBordersAndAreKeptFromTheBestRun()
		{
			Game(1, 1);
			// a stored best score earns the score star but not the combo star
			ScoreDataHolder.Instance.GetHiScoreData(1, 1).HiScore = 300;
			// Key C ends with score 0, yet the stored best of 300 is shown and earns star 2;
			// Flagments then reads 3, and 7 after a real clear, which fits one bit per star
			// (0b011, then 0b111).
			Assert.Contains("ResultContents: 0\n300\n0", Play.Run("key C", "wait 5", "dump"));
			Assert.Equal(3, ScoreDataHolder.Instance.GetHiScoreData(1, 1).Flagments);
			Assert.Equal(new[] { Assets.StarOn.color, Assets.StarOn.color, Assets.StarOff.color }, new[] { 1, 2, 3 }.Select(Star));

			// cleared before: no second unlock dialog
			Play.Run("click OKButton", "wait 1", "click RetryButton", "wait 3");
			Assert.DoesNotContain("MODE UNLOCKED", Play.Run(Stage1Run.Split('|').Append("dump").ToArray()));
			Assert.Equal(7, ScoreDataHolder.Instance.GetHiScoreData(1, 1).Flagments);

			// 弱い結果でも最高記録の星は残る
			Play.Run("wait 2", "click DialogBackButton", "wait 1", "click RetryButton", "wait 3");
			// A later 0-point run keeps Flagments at 7 and all three stars, and shows the best of
			// 340.
			Assert.Contains("ResultContents: 0\n340\n0", Play.Run("key C", "wait 5", "dump"));
			Assert.Equal(7, ScoreDataHolder.Instance.GetHiScoreData(1, 1).Flagments);
			Assert.All(new[] { 1, 2, 3 }, n => Assert.Equal(Assets.StarOn.color, Star(n)));
		}

		[Fact]
		public void ProgressMovesToTheNextLevelAfterALevelsLastStage()
		{
			Game(1, 3);
			// Clearing stage 3, the last of level 1, unlocks NORMAL and moves progress to level 2
			// stage 1.
			Assert.Contains("<NORMAL>", Play.Run("key C", "wait 5", "dump"));
			// clearing it again, now behind the progress, leaves the progress as it is
			Play.Run("click OKButton", "wait 1", "click RetryButton", "wait 3", "key C", "wait 5");
			Assert.Equal((2, 1), (GameData.Instance.CurrentLevel, GameData.Instance.CurrentStage));
			// Next after level 1 stage 3 opens level 2 stage 1.
			Assert.Contains("StageText: LEVEL 2  STAGE 1", Play.Run("click NextButton", "wait 4", "dump"));

			// 最後のレベルの最後: 進行度はそのまま、次はレベル 1 へ戻る
			Game(2, 3);
			// HARD is the unlock shown after level 2's last stage.
			Assert.Contains("<HARD>", Play.Run("key C", "wait 5", "dump"));
			Assert.Equal((2, 3), (GameData.Instance.CurrentLevel, GameData.Instance.CurrentStage));
			// a later level is past the progress whatever its stage number
			Assert.True(GameData.Instance.IsLatestStage(3, 1) && !GameData.Instance.IsLatestStage(1, 3));
			Assert.Contains("StageText: LEVEL 1  STAGE 1", Play.Run("click OKButton", "wait 1", "click NextButton", "wait 4", "dump"));
		}
	}
}
