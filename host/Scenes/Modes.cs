using TelvaBex.KataKoto;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	// サバイバル選択とリザルト、ポーズ、広告、スコア画面、スタイル設定のシーン
	public static partial class Scenes
	{
		static SurvivalModeButton survivalButton;
		static GameObject levelRow, styleContents;
		static ScoreSurvivalModeContents survivalRow;
		static ScoreChallengeModeContents stageRow;

		static void SurvivalSelect()
		{
			var root = Build.Obj("SurvivalSelect").transform;
			root.gameObject.AddComponent<SurvivalModeSelectView>()
				.Set("gameScene", Assets.GameScenes)
				.Set("prefab", Build.Keep(ref survivalButton, SurvivalButtonPrefab))
				.Set("contentsParent", Build.Obj("Contents", root).transform);
			Build.Button("BackButton", root, Build.Loader(root, Assets.TitleScenes).LoadScene);
		}

		static SurvivalModeButton SurvivalButtonPrefab()
		{
			var t = Build.Prefab("SurvivalModeButton").transform;
			var locked = Build.Obj("LockedView", t);
			return t.gameObject.AddComponent<SurvivalModeButton>()
				.Set("modeHeader", Build.Text("ModeHeader", t))
				.Set("selectButton", Build.Button("SelectButton", t))
				.Set("timeLimitHeader", Build.Text("TimeLimit", t))
				.Set("stageCountHeader", Build.Text("StageCount", t))
				.Set("completeHeader", Build.Obj("CompleteHeader", t))
				.Set("evaluationView", Widgets.Evaluation(t))
				.Set("activeSprite", Assets.BlankSprite)
				.Set("deactiveSprite", Assets.BlankSprite)
				.Set("lockedView", locked)
				.Set("unlockConditionText", Build.Text("UnlockCondition", locked.transform));
		}

		static void GameResultSurvival()
		{
			var root = Build.Obj("GameResultSurvival").transform;
			var group = root.gameObject.AddComponent<CanvasGroup>();
			group.alpha = 0f;
			Build.Tmp("StageInfo", root);
			Build.Tmp("ResultContents", root);
			Build.Button("RetryButton", root);
			Build.Button("SelectButton", root);
			root.gameObject.AddComponent<SurvivalResultView>()
				.Set("resultProc", root.gameObject.AddComponent<GameResultProc>())
				.Set("topScene", Assets.SurvivalSelectScenes)
				.Set("canvasGroup", group)
				.Set("starIcons", Widgets.ResultStars(root))
				.Set("achieveIcon", Assets.StarOn)
				.Set("rewardGauge", Widgets.RewardGauge(root));
		}

		static void GamePause()
		{
			var root = Build.Obj("GamePause").transform;
			Build.Tmp("StageInfo", root);
			Build.Text("SelectText", Build.Button("SelectButton", root).transform);
			Build.Text("RetryText", Build.Button("RetryButton", root).transform);
			Build.Button("PlayButton", root);
			root.gameObject.AddComponent<PauseMenuView>()
				.Set("selectChallengeScene", Assets.ChallengeSelectScenes)
				.Set("selectSurvivalScene", Assets.SurvivalSelectScenes)
				.Set("starRequireView", Widgets.StarRequirements(root));
		}

		static void GameWatchAd()
		{
			var root = Build.Obj("GameWatchAd").transform;
			Build.Button("WatchAdButton", Build.Button("AdViewPanel", root).transform);
			root.gameObject.AddComponent<GameWatchAdView>()
				.Set("panelDataList", Assets.Colours)
				.Set("soundPlayer", root.gameObject.AddComponent<SimpleSoundPlayer>());
		}

		static void Score()
		{
			var root = Build.Obj("Score").transform;
			var loader = Build.Loader(root, Assets.TitleScenes, "ScoreChallengeDetail");
			var sound = root.gameObject.AddComponent<SimpleSoundPlayer>();
			var pages = Build.Obj("Pages", root).transform;
			// チャレンジのレベル一覧
			var challenge = Build.Add<RectTransform>("ChallengePage", pages);
			challenge.gameObject.AddComponent<ScoreChallengeModeLevelView>()
				.Set("rootcanvas", root.gameObject)
				.Set("totalScoreView", Build.Text("ChallengeTotal", challenge))
				.Set("prefab", Build.Keep(ref levelRow, LevelRowPrefab))
				.Set("contetnsParent", Build.Obj("Levels", challenge).transform)
				.Set("sceneLoader", loader);
			// サバイバルの難易度一覧
			var survival = Build.Add<RectTransform>("SurvivalPage", pages);
			var modes = Build.Obj("Modes", survival).transform;
			var (front, requirement) = Widgets.Requirements(survival);
			survival.gameObject.AddComponent<ScoreSurvivalModeView>()
				.Set("prefab", Build.Keep(ref survivalRow, SurvivalRowPrefab))
				.Set("contentsParent", modes)
				.Set("starCounterView", Build.Text("SurvivalStars", survival))
				.Set("frontPanel", front)
				.Set("requirementView", requirement)
				.Set("soundPlayer", sound);
			challenge.sizeDelta = survival.sizeDelta = new Vector2(900, 1600);
			var move = pages.gameObject.AddComponent<MovePageView>().Set("contents", new[] { challenge, survival });
			move.Alignment();
			root.gameObject.AddComponent<FlickGesture>();
			root.gameObject.AddComponent<InputGesture>();
			root.gameObject.AddComponent<ScorePageScrollView>()
				.Set("movePageView", move)
				.Set("rightButton", Build.Button("RightButton", root))
				.Set("leftButton", Build.Button("LeftButton", root))
				.Set("soundPlayer", sound);
			Build.Button("BackButton", root, loader.BackScene);
		}

		// レベルのボタンと、その星数を書く中身
		static GameObject LevelRowPrefab()
		{
			var row = Build.Prefab("LevelRow");
			Build.Text("LevelText", Build.Button("LevelButton", row.transform).transform);
			var stars = Build.Prefab("LevelStars");
			Build.Text("LevelStarCount", stars.transform);
			row.AddComponent<ContentsPrefabHolder>().Set("parent", row.transform).Set("prefab", stars);
			return row;
		}

		static ScoreSurvivalModeContents SurvivalRowPrefab()
		{
			var t = Build.Prefab("ScoreSurvivalModeContents").transform;
			return t.gameObject.AddComponent<ScoreSurvivalModeContents>()
				.Set("modeHeader", Build.Text("ModeHeader", t))
				.Set("hiScoreContens", Build.Text("HiScore", t))
				.Set("clearStageContents", Build.Text("ClearStage", t))
				.Set("completeIcon", Build.Obj("CompleteIcon", t))
				.Set("perfectIcon", Build.Obj("PerfectIcon", t))
				.Set("button", Build.Button("DetailButton", t))
				.Set("evaluationView", Widgets.Evaluation(t));
		}

		static void ScoreChallengeDetail()
		{
			var root = Build.Obj("ScoreChallengeDetail").transform;
			var stages = Build.Obj("Stages", root).transform;
			var (front, requirement) = Widgets.Requirements(root);
			root.gameObject.AddComponent<ScoreChallengeModeDetailView>()
				.Set("totalScoreView", Build.Text("LevelTotal", root))
				.Set("levelHeader", Build.Text("LevelHeader", root))
				.Set("starCounter", Build.Text("LevelStars", root))
				.Set("prefab", Build.Keep(ref stageRow, StageRowPrefab))
				.Set("contentsParent", stages)
				.Set("frontPanel", front)
				.Set("requirementView", requirement)
				.Set("soundPlayer", root.gameObject.AddComponent<SimpleSoundPlayer>());
			Build.Button("BackButton", root, Build.Loader(root, Assets.ScoreScenes).RemoveCurrentScene);
		}

		static ScoreChallengeModeContents StageRowPrefab()
		{
			var t = Build.Prefab("ScoreChallengeModeContents").transform;
			return t.gameObject.AddComponent<ScoreChallengeModeContents>()
				.Set("stageHeader", Build.Text("StageHeader", t))
				.Set("hiScoreContents", Build.Text("HiScore", t))
				.Set("maxComboContents", Build.Text("MaxCombo", t))
				.Set("evaluationView", Widgets.Evaluation(t))
				.Set("completeIcon", Build.Obj("CompleteIcon", t))
				.Set("perfectIcon", Build.Obj("PerfectIcon", t))
				.Set("button", Build.Button("DetailButton", t));
		}

		static void StyleSetting()
		{
			var root = Build.Obj("StyleSetting").transform;
			var contents = Build.Add<ToggleGroup>("Contents", root).transform;
			root.gameObject.AddComponent<StyleSettingView>()
				.Set("textureDataList", Assets.Styles)
				.Set("prefab", Build.Keep(ref styleContents, StylePrefab))
				.Set("contentsParent", contents)
				.Set("backButton", Build.Button("BackButton", root, Build.Loader(root, Assets.TitleScenes).BackScene));
		}

		// パネルの色ごとに台と絵柄を並べる
		static GameObject StylePrefab()
		{
			var t = Build.Prefab("StyleSettingContents").transform;
			int n = Assets.Colours.Length;
			var bases = new RawImage[n];
			var images = new RawImage[n];
			for (int i = 0; i < n; i++)
			{
				bases[i] = Build.Add<RawImage>("BasePanel" + (i + 1), t);
				images[i] = Build.Add<RawImage>("Image", bases[i].transform);
			}
			var locked = Build.Obj("UnlockStar", t);
			t.gameObject.AddComponent<StyleSettingContents>()
				.Set("basePanels", bases)
				.Set("images", images)
				.Set("panels", Assets.Colours)
				.Set("unlockStarObj", locked)
				.Set("numberHeader", Build.Text("StyleName", t))
				.Set("requireStarCounter", Build.Text("RequireStars", locked.transform))
				.Set("toggle", Build.Add<Toggle>("StyleToggle", t))
				.Set("unlockedIcon", Assets.BlankSprite)
				.Set("button", Build.Button("StyleSelectButton", t));
			return t.gameObject;
		}
	}
}
