using System.Linq;
using MK.Glow;
using TelvaBex.KataKoto;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	// Challenge mode: stage select, the game itself (both modes play in it) and the challenge result.
	public static partial class Scenes
	{
		static StageSelectButton stageButton;

		static StageSelectButton StageButtonPrefab()
		{
			var prefab = Build.Prefab("StageSelectButton").AddComponent<StageSelectButton>();
			var button = Build.Button("StageButton", prefab.transform);
			prefab.Set("stageHeader", Build.Text("StageHeader", prefab.transform))
				.Set("button", button)
				.Set("stageThumbnail", Build.Add<Image>("Thumbnail", button.transform))
				.Set("evaluationView", Widgets.Evaluation(prefab.transform))
				.Set("clearIcon", Build.Obj("ClearIcon", prefab.transform))
				.Set("completeIcon", Build.Obj("CompleteIcon", prefab.transform))
				.Set("activeSprite", Assets.BlankSprite)
				.Set("deactiveSprite", Assets.BlankSprite);
			return prefab;
		}

		// レベル選択: 3 枚のページを使い回す
		static void ChallengeSelect()
		{
			var root = Build.Obj("ChallengeSelect").transform;
			int count = Assets.Levels.Max(l => l.stageDataArray.Length);
			var pages = Build.Add<MovePageView>("Pages", root);
			var contents = new RectTransform[3];
			for (int i = 0; i < contents.Length; i++)
			{
				var page = Build.Add<StageSelectView>("Page" + (i + 1), pages.transform);
				contents[i] = page.gameObject.AddComponent<RectTransform>();
				contents[i].sizeDelta = new Vector2(900, 1600);
				page.Set("levelHeader", Build.Text("LevelHeader", page.transform))
					.Set("stageSelectPrefab", Build.Keep(ref stageButton, StageButtonPrefab))
					.Set("contentsParent", Build.Add<RectTransform>("Contents", page.transform))
					.Set("gameScene", Assets.GameScenes)
					.Set("contentsCount", count);
			}
			pages.Set("contents", contents);

			var sound = root.gameObject.AddComponent<SimpleSoundPlayer>();
			root.gameObject.AddComponent<InputGesture>();
			root.gameObject.AddComponent<FlickGesture>();
			root.gameObject.AddComponent<ChallengeLevelSelectView>()
				.Set("movePageView", pages)
				.Set("rightArrow", Build.Button("RightArrow", root))
				.Set("leftArrow", Build.Button("LeftArrow", root))
				.Set("soundPlayer", sound);

			// 星の数と報酬スタイル
			Build.Add<RewardStyleGaugeSetter>("RewardStyleGaugeSetter", root).Set("rewardGauge", Widgets.RewardGauge(root));
			Build.Add<PlayerStarInfo>("PlayerStarInfo", root).Set("counterText", Build.Text("StarCount", root));

			Build.Button("BackButton", root, Build.Loader(root, Assets.TitleScenes).BackScene);
		}

		// ゲーム本体 (チャレンジもサバイバルもここで遊ぶ)
		static void Game()
		{
			var camera = Build.Add<Camera>("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(-4f, 8f, -4f);
			var glow = camera.gameObject.AddComponent<MKGlowFree>();

			var stage = Build.Add<Stage>("Stage").Set("panelDataList", Assets.Panels).Set("wipeOutEffect", Assets.WipeOutEffect);

			var input = Build.Add<PlayerInput>("PlayerInput");
			input.gameObject.AddComponent<InputGesture>();

			// プレイヤー: 中心ピボットの下にキューブ、転がすときは移動ピボットにつけ替える
			var player = Build.Add<Player>("Player");
			var pivotCenter = Build.Obj("PivotCenter", player.transform).transform;
			var view = Build.Add<PlayerView>("PlayerView", pivotCenter).Set("panelPrefab", Assets.PanelPrefab);
			var director = player.gameObject.AddComponent<PlayableDirector>();
			director.playOnAwake = false;
			player.Set("view", view)
				.Set("pivotCenter", pivotCenter)
				.Set("pivotMove", Build.Obj("PivotMove", player.transform).transform)
				.Set("moveEffect", Assets.MoveEffect)
				.Set("director", director)
				.Set("entryAsset", Assets.EntryTimeline)
				.Set("clearAsset", Assets.ClearTimeline)
				.Set("gameOverAsset", Assets.GameOverTimeline);

			// UI
			var ui = Build.Add<GameUIView>("GameUI");
			var u = ui.transform;
			var timeHeader = Build.Tmp("TimeTextHeader", u, "TIME");
			Build.Tmp("TimeText", timeHeader.transform);
			Build.Tmp("ScoreText", u, "0");
			Build.Tmp("ComboCountText", u);
			Build.Tmp("ComboSuffix", u, "COMBO");
			Build.Tmp("ComboWordText", u);
			Build.Tmp("ComboScoreText", u);
			Build.Add<Image>("Gauge", u).fillAmount = 0f;
			Build.Add<Image>("GaugeFlash", u);
			Build.Tmp("StageText", u);
			Build.Button("PauseButton", u);
			Build.Button("AdButton", u);
			var gameEnd = Build.Add<PlayableDirector>("GameEnd", u);
			gameEnd.playableAsset = Assets.GameEndTimeline;
			Build.Tmp("GameEndText", gameEnd.transform);
			gameEnd.gameObject.SetActive(false);
			var wipeOut = Build.Add<PlayableDirector>("WipeOut", u);
			wipeOut.playableAsset = Assets.WipeOutTimeline;
			wipeOut.gameObject.SetActive(false);
			ui.Set("gameEndDirector", gameEnd).Set("wipeOutDirector", wipeOut);

			// サバイバルのコンボ加算時間 "+N" (フェードしたら消えてプールに戻る)
			var pool = Build.Add<PrefabObjectPool>("AdditionalTimeParent", u);
			pool.Set("prefab", Assets.TimeLabel).Set("parent", pool.transform);

			var uiPresenter = Build.Add<GameUIPresenter>("GameUIPresenter").Set("view", ui).Set("comboTextData", Assets.ComboText);

			var combo = Build.Add<ComboEffectCreator>("ComboEffect").Set("effectPrefab", Assets.ComboEffect)
				.Set("comboColors", new[] { Color.white, Color.yellow, new Color(1f, 0.5f, 0f), new Color(1f, 0.2f, 0.2f) });

			// 背景: フィーバー背景は最初のモード通知でフェードアウトして消える
			var backGround = Build.Add<BackGroundSetter>("BackGround");
			backGround.Set("objFeverBG", Object.Instantiate(Assets.FeverBackGround, backGround.transform));

			var glowController = Build.Add<GlowEffectController>("GlowEffectController").Set("mkGlow", glow);

			Build.Add<GamePresenter>("GamePresenter")
				.Set("stage", stage)
				.Set("playerInput", input)
				.Set("player", player)
				.Set("uiPresenter", uiPresenter)
				.Set("gimmickModeProc", Build.Add<GimmickModeProc>("GimmickModeProc"))
				.Set("comboEffect", combo)
				.Set("backGroundSetter", backGround)
				.Set("glowEffectController", glowController);
		}

		// チャレンジのリザルト (ゲームの上に積まれる)
		static void GameResultChallenge()
		{
			var view = Build.Add<ChallengeResultView>("ChallengeResult");
			var r = view.transform;
			var group = view.gameObject.AddComponent<CanvasGroup>();
			group.alpha = 0f;
			Build.Tmp("StageInfo", r);
			Build.Tmp("ResultContents", r);
			Build.Button("SelectButton", r);
			Build.Button("RetryButton", r);
			Build.Button("NextButton", r);
			Build.Button("ArchieveStar", r);

			// 星の条件 (ArchieveStar で開き、押すと閉じる)
			var (front, _) = Widgets.Requirements(r);

			view.Set("resultProc", view.gameObject.AddComponent<GameResultProc>())
				.Set("topScene", Assets.ChallengeSelectScenes)
				.Set("canvasGroup", group)
				.Set("starIcons", Widgets.ResultStars(r))
				.Set("achieveIcon", Assets.StarOn)
				.Set("rewardGauge", Widgets.RewardGauge(r))
				.Set("unlockDialog", Assets.ModeDialog)
				.Set("starRequirementView", front);
		}
	}
}
