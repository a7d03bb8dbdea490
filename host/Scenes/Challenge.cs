using MK.Glow;
using TelvaBex.KataKoto;
using TMPro;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	/// <summary>
	/// Challenge mode: stage select, the game itself (both modes play in it) and the challenge result.
	/// </summary>
	public static partial class Scenes
	{
		static TextMeshProUGUI ChTmp(string name, Transform parent, string text = "")
		{
			var t = Build.Add<TextMeshProUGUI>(name, parent);
			t.text = text;
			return t;
		}

		static Image ChImage(string name, Transform parent)
		{
			var image = Build.Add<Image>(name, parent);
			image.sprite = Assets.BlankSprite;
			return image;
		}

		// プレハブは置き場に一度だけ作る (新しい起動では作り直す)
		static StageSelectButton stageButton;
		static GameObject comboEffect, timeLabel;

		static StageSelectButton StageButtonPrefab()
		{
			var prefab = Build.Prefab("StageSelectButton").AddComponent<StageSelectButton>();
			var button = Build.Button("StageButton", prefab.transform);
			button.image.sprite = Assets.BlankSprite;
			var clearIcon = ChImage("ClearIcon", prefab.transform).gameObject;
			var completeIcon = ChImage("CompleteIcon", prefab.transform).gameObject;
			clearIcon.SetActive(false);
			completeIcon.SetActive(false);
			prefab.Set("stageHeader", Build.Text("StageHeader", prefab.transform))
				.Set("button", button)
				.Set("stageThumbnail", ChImage("Thumbnail", button.transform))
				.Set("evaluationView", Widgets.Evaluation("Evaluation", prefab.transform))
				.Set("clearIcon", clearIcon)
				.Set("completeIcon", completeIcon)
				.Set("activeSprite", Assets.BlankSprite)
				.Set("deactiveSprite", Assets.BlankSprite);
			return prefab;
		}

		// レベル選択: 3 枚のページを使い回す
		static void ChallengeSelect()
		{
			var root = Build.Obj("ChallengeSelect").transform;
			if (stageButton == null) stageButton = StageButtonPrefab();

			// ページ
			int count = 0;
			foreach (var level in Assets.Levels) count = Mathf.Max(count, level.stageDataArray.Length);
			var pages = Build.Add<MovePageView>("Pages", root);
			var contents = new RectTransform[3];
			for (int i = 0; i < contents.Length; i++)
			{
				var page = Build.Add<StageSelectView>("Page" + (i + 1), pages.transform);
				contents[i] = page.gameObject.AddComponent<RectTransform>();
				contents[i].sizeDelta = new Vector2(900, 1600);
				page.Set("levelHeader", Build.Text("LevelHeader", page.transform))
					.Set("stageSelectPrefab", stageButton)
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

			var back = Build.Button("BackButton", root);
			back.onClick.AddListener(back.gameObject.AddComponent<SimpleSceneLoader>().Set("loadSceneList", Assets.TitleScenes).BackScene);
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
			var timeHeader = ChTmp("TimeTextHeader", u, "TIME");
			ChTmp("TimeText", timeHeader.transform);
			ChTmp("ScoreText", u, "0");
			ChTmp("ComboCountText", u);
			ChTmp("ComboSuffix", u, "COMBO");
			ChTmp("ComboWordText", u);
			ChTmp("ComboScoreText", u);
			ChImage("Gauge", u).fillAmount = 0f;
			ChImage("GaugeFlash", u);
			ChTmp("StageText", u);
			Build.Button("PauseButton", u);
			Build.Button("AdButton", u);
			var gameEnd = Build.Add<PlayableDirector>("GameEnd", u);
			gameEnd.playableAsset = Assets.GameEndTimeline;
			ChTmp("GameEndText", gameEnd.transform);
			gameEnd.gameObject.SetActive(false);
			var wipeOut = Build.Add<PlayableDirector>("WipeOut", u);
			wipeOut.playableAsset = Assets.WipeOutTimeline;
			wipeOut.gameObject.SetActive(false);
			ui.Set("gameEndDirector", gameEnd).Set("wipeOutDirector", wipeOut);

			// サバイバルのコンボ加算時間 "+N" (フェードしたら消えてプールに戻る)
			if (timeLabel == null)
			{
				timeLabel = Build.Prefab("AdditionalTime");
				timeLabel.AddComponent<TextMeshProUGUI>();
				timeLabel.AddComponent<TweenSimpleFade>().Set("loopCount", 1).Set("to", 0f);
			}
			var pool = Build.Add<PrefabObjectPool>("AdditionalTimeParent", u);
			pool.Set("prefab", timeLabel).Set("parent", pool.transform);

			var uiPresenter = Build.Add<GameUIPresenter>("GameUIPresenter").Set("view", ui).Set("comboTextData", Assets.ComboText);

			// コンボのエフェクト: パーティクルが終われば消える
			if (comboEffect == null)
			{
				comboEffect = Build.Prefab("ComboEffect");
				comboEffect.AddComponent<SpriteRenderer>().sprite = Assets.BlankSprite;
				comboEffect.AddComponent<ParticleSystem>();
				comboEffect.AddComponent<ParticleDestroyer>();
			}
			var combo = Build.Add<ComboEffectCreator>("ComboEffect").Set("effectPrefab", comboEffect)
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
			ChTmp("StageInfo", r);
			ChTmp("ResultContents", r);
			Build.Button("SelectButton", r);
			Build.Button("RetryButton", r);
			Build.Button("NextButton", r);
			Build.Button("ArchieveStar", r);

			var stars = new IconDataSetter[3];
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i] = ChImage("Star" + (i + 1), r).gameObject.AddComponent<IconDataSetter>().Set("colorData", Assets.StarOff);
			}

			// 星の条件 (ArchieveStar で開く)
			var requirement = Build.Obj("StarRequirement", r);
			Widgets.StarRequirements(requirement.transform);
			requirement.SetActive(false);

			view.Set("resultProc", view.gameObject.AddComponent<GameResultProc>())
				.Set("topScene", Assets.ChallengeSelectScenes)
				.Set("canvasGroup", group)
				.Set("starIcons", stars)
				.Set("achieveIcon", Assets.StarOn)
				.Set("rewardGauge", Widgets.RewardGauge(r))
				.Set("unlockDialog", Assets.ModeDialog)
				.Set("starRequirementView", requirement);
		}
	}
}
