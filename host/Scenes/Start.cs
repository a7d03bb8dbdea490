/*
 * Builds three scenes: Boot, Common and Title. Boot creates the shared assets, which the builders
 * here read. It also adds the start-up helpers. Common adds the persistent managers (data, saving,
 * scene sequencing, dialogs, audio, time, ads, debug), filling their fields from Assets. Title
 * lays out the menu under one root object and wires each button to a scene loader, a share action
 * or a URL opener. The sound sliders are connected to the SoundControllView.
 */
using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	public static partial class Scenes
	{
		// 最初のシーン: アセットを作り、開始メニュー (デバッグビルド) かそのままゲーム開始
		static void Boot()
		{
			// Every builder below, and Common and Title too, reads fields of Assets, so they must
			// be created before any Set call uses them.
			Assets.Create();
			// GameStarter receives the same three scene lists that the Title buttons load.
			Build.Add<GameStarter>("GameStarter")
				.Set("scenes", new[] { Assets.ChallengeSelectScenes, Assets.SurvivalSelectScenes, Assets.ScoreScenes });
			var transition = Build.Add<TransitionScreen>("TransitionScreen");
			// The fade image is created as a child of the transition object and handed to it as
			// its image field.
			transition.Set("image", Build.Add<Image>("FadeImage", transition.transform));
			Build.Add<SetTargetFrameRate>("SetTargetFrameRate");
			Build.Add<MultiTouchUtility>("MultiTouchUtility");
		}

		// 共通シーン: データ、セーブ、シーン遷移、ダイアログ、音、時間、広告、デバッグ
		static void Common()
		{
			var data = Build.Add<GameData>("GameData");
			// SaveLoadManager shares the GameData GameObject instead of getting its own.
			data.gameObject.AddComponent<SaveLoadManager>();
			// Both score arrays start empty (zero length). The star and unlock data come from
			// Assets.
			Build.Add<ScoreDataHolder>("ScoreDataHolder")
				.Set("challengeModeScores", new ChallengeModeScore[0])
				.Set("survivalModeScores", new SurvivalModeScore[0])
				.Set("challengeStarAchieveDataList", Assets.ChallengeStars)
				.Set("survivalStarAchieveDataList", Assets.SurvivalStars)
				.Set("modeUnlockData", Assets.ModeUnlock);
			Build.Add<StageDataHolder>("StageDataHolder")
				.Set("survivalStageList", Assets.Survival)
				.Set("stageLevelDataArray", Assets.Levels)
				.Set("stageBindData", Assets.Bind);
			Build.Add<StyleDataHolder>("StyleDataHolder").Set("styleDataList", Assets.Styles);
			Build.Add<MenuMsgTextHolder>("MenuMsgTextHolder").Set("menuMsgTextList", Assets.MenuTexts);
			Build.Add<CustomSceneSequencer>("CustomSceneSequencer");
			Build.Add<SceneSequencer>("SceneSequencer").Set("titleScene", Assets.TitleScenes);
			var dialogs = Build.Add<DialogManager>("DialogManager");
			// The dialog back button is parented under DialogManager, starts hidden and is handed
			// over through backButton.
			var back = Build.Button("DialogBackButton", dialogs.transform);
			back.gameObject.SetActive(false);
			dialogs.Set("backButton", back);
			var bgm = Build.Add<AudioSource>("BGMPlayer");
			// BGMPlayer goes on the same GameObject as the AudioSource it drives. Its clips are
			// matched by name when Play is called.
			bgm.gameObject.AddComponent<BGMPlayer>().Set("audioSource", bgm).Set("clips", Assets.BgmClips);
			var se = Build.Add<AudioSource>("SEPlayer");
			se.gameObject.AddComponent<SEPlayer>().Set("audioSource", se).Set("clips", Assets.SeClips);
			Build.Add<TimeScaleManager>("TimeScaleManager");
			Build.Add<ElapsedTimeManager>("ElapsedTimeManager");
			Build.Add<AdfurikunUtility>("AdfurikunUtility");
			Build.Add<PauseManager>("PauseManager");
			Build.Add<IMGUIWindowOwner>("IMGUIWindowOwner");
			Build.Add<DebugGameData>("DebugGameData");
			// The debug toggle area is a 200 by 80 rectangle at origin (0, 0).
			Build.Add<DebugButtonVisibleSwitch>("DebugButtonVisibleSwitch").Set("buttonRect", new Rect(0, 0, 200, 80));
		}

		static void Title()
		{
			// Every Title widget is parented to this root, so it also carries the loaders and the
			// share and URL components.
			var root = Build.Obj("Title").transform;
			Build.Add<RandomBackGroundSetter>("BackGround", root);
			Build.Add<SimpleBgmPlayer>("SimpleBgmPlayer", root).Set("fileName", Assets.TitleBgm);
			Build.Button("ChallengeButton", root, Build.Loader(root, Assets.ChallengeSelectScenes).LoadScene);
			Build.Button("SurvivalButton", root, Build.Loader(root, Assets.SurvivalSelectScenes).LoadScene);
			Build.Button("ScoreButton", root, Build.Loader(root, Assets.ScoreScenes).LoadScene);
			// StyleSetting is added by scene name through AddScene with no scene list. The other
			// three buttons call LoadScene with a list.
			Build.Button("StyleButton", root, Build.Loader(root, null, "StyleSetting").AddScene);
			Build.Button("ShareButton", root, root.gameObject.AddComponent<RunSocialWorker>().Run);
			var url = root.gameObject.AddComponent<OpenURL>();
			// Both platforms get the same address.
			url.URLNameForIOS = url.URLNameForAndroid = "https://www.example.com/katakoto/";
			Build.Button("SiteButton", root, url.Run);

			var sound = Build.Add<SoundControllView>("SoundControllView", root);
			var bgmSlider = Build.Add<Slider>("BgmSlider", sound.transform);
			var seSlider = Build.Add<Slider>("SeSlider", sound.transform);
			// Both sliders start at full volume, 1.
			bgmSlider.value = seSlider.value = 1f;
			bgmSlider.onValueChanged.AddListener(sound.OnBgmVolumeChanged);
			// OnSeVolumeChanged takes no argument, so the slider value is discarded here. The BGM
			// listener receives it directly.
			seSlider.onValueChanged.AddListener(_ => sound.OnSeVolumeChanged());
			sound.Set("bgmSlider", bgmSlider).Set("seSlider", seSlider).Set("testPlaySE", "se004");

			var stars = Build.Add<PlayerStarInfo>("PlayerStarInfo", root);
			stars.Set("counterText", Build.Text("StarCountText", stars.transform));
		}
	}
}
