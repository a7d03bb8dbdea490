using System.Collections.Generic;
using System.Linq;
using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	// アセットファイルが持つもの: 小さな実データ、空のアートとクリップ、SceneList、プレハブ (起動ごとに Boot で Create)
	public static class Assets
	{
		// 置き場
		public static Transform Holder;
		// 空のアート
		public static Sprite BlankSprite;
		public static AudioClip[] BgmClips;
		public static AudioClip[] SeClips;
		public static PlayableAsset EntryTimeline, ClearTimeline, GameOverTimeline, GameEndTimeline, WipeOutTimeline;
		// シーンリスト ("Assets/Scenes/<Name>.unity")
		public static SceneList TitleScenes, ChallengeSelectScenes, SurvivalSelectScenes, ScoreScenes, GameScenes;
		// パネル
		public static PanelData[] Colours;
		public static PanelData Wall, Warp, SpeedUp, Rotate;
		public static PanelDataList Panels;
		// ステージ
		public static StageLevelData[] Levels;
		public static SurvivalModeStageData[] Survival;
		public static StageBindData Bind;
		public static ComboTimeData ComboTime;
		public static ComboTextData ComboText;
		public static ModeUnlockData ModeUnlock;
		public static PanelTextureDataList Styles;
		public static ChallengeModeStarAchieveDataList ChallengeStars;
		public static SurvivalModeStarAchieveDataList SurvivalStars;
		public static MenuMsgTextDataList MenuTexts;
		// アイコン
		public static IconColorData StarOff, StarOn, StarUnlocked, Present;
		// プレハブ
		public static Panel PanelPrefab;
		public static GameObject EraseEffect, MoveEffect, WipeOutEffect, ComboEffect, TimeLabel, FeverBackGround;
		public static GameObject StyleDialog, ModeDialog;
		// 共通 UI 部品のプレハブ (Widgets): 星アイコン (Image), 報酬ゲージの目盛り (RewardStyleContents)
		public static GameObject StarIcon, RewardContents;
		// BGM の名前: タイトルとステージ (レベル 1..9 に順に割り当て)
		public static readonly string TitleBgm = "bgm001";
		public static readonly string[] StageBgms = { "bgm002", "bgm003", "bgm004" };

		public static void Create()
		{
			Holder = new GameObject("Prefabs").transform;
			Holder.gameObject.SetActive(false);
			Object.DontDestroyOnLoad(Holder.gameObject);
			// 64px を 10 ユニットに (背景の折り返し判定に大きさが要る)
			BlankSprite = Sprite.Create(Tex("Blank"), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 6.4f);
			BgmClips = StageBgms.Prepend(TitleBgm).Select(n => Clip(n, 60f)).ToArray();
			SeClips = new[] { 2, 4 }.Concat(Enumerable.Range(7, 20)).Select(i => Clip("se" + i.ToString("000"), 0.5f)).ToArray();
			EntryTimeline = Timeline("Entry", 1);
			ClearTimeline = Timeline("Clear", 1);
			GameOverTimeline = Timeline("GameOver", 1);
			GameEndTimeline = Timeline("GameEnd", 1);
			WipeOutTimeline = Timeline("WipeOut", 0.5);
			TitleScenes = List("Title");
			ChallengeSelectScenes = List("ChallengeSelect");
			SurvivalSelectScenes = List("SurvivalSelect");
			ScoreScenes = List("Score");
			GameScenes = List("Game");
			StarOff = Icon("StarOff", new Color(0.4f, 0.4f, 0.4f));
			StarOn = Icon("StarOn", Color.yellow);
			StarUnlocked = Icon("StarUnlocked", Color.white);
			Present = Icon("Present", new Color(1f, 0.5f, 0.8f));
			CreatePrefabs();
			CreatePanels();
			CreateStages();
			CreateTables();
		}

		static Texture2D Tex(string name) => new Texture2D(64, 64) { name = name };

		static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

		static PlayableAsset Timeline(string name, double seconds)
		{
			var t = Build.Asset<PlayableAsset>(name);
			t.duration = seconds;
			return t;
		}

		static SceneList List(string scene)
			=> Build.Asset<SceneList>(scene + "Scenes").Set("scenePaths", new List<string> { $"Assets/Scenes/{scene}.unity" });

		static IconColorData Icon(string name, Color color)
		{
			var icon = Build.Asset<IconColorData>(name);
			icon.icon = BlankSprite;
			icon.color = color;
			return icon;
		}

		static void CreatePrefabs()
		{
			PanelPrefab = Build.Prefab("Panel").AddComponent<Panel>();
			PanelPrefab.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 0.2f, 1f);
			PanelPrefab.Set("content", Build.Add<MeshRenderer>("Content", PanelPrefab.transform));
			EraseEffect = Effect("EraseEffect");
			MoveEffect = Effect("MoveEffect");
			WipeOutEffect = Effect("WipeOutEffect");
			// コンボのエフェクト (5 秒のパーティクル) と、サバイバルのコンボ加算時間 "+N" (フェードしたら消えてプールに戻る)
			ComboEffect = Build.Prefab("ComboEffect");
			ComboEffect.AddComponent<SpriteRenderer>();
			ComboEffect.AddComponent<ParticleSystem>();
			ComboEffect.AddComponent<ParticleDestroyer>();
			TimeLabel = Build.Tmp("AdditionalTime", Holder).gameObject;
			TimeLabel.AddComponent<TweenSimpleFade>().Set("loopCount", 1);
			FeverBackGround = BackGround("FeverBackGround", new Color(1f, 0.8f, 0.3f));
			StarIcon = Build.Add<Image>("StarIcon", Holder).gameObject;

			RewardContents = Build.Prefab("RewardStyleContents");
			RewardContents.AddComponent<RewardStyleContents>()
				.Set("basePanel", Build.Add<RawImage>("BasePanel", RewardContents.transform))
				.Set("icon", Build.Add<RawImage>("Icon", RewardContents.transform))
				.Set("counter", Build.Text("Counter", RewardContents.transform));

			StyleDialog = Build.Prefab("StyleDialog");
			StyleDialog.AddComponent<StyleUnlockedDialog>()
				.Set("icon", Build.Add<RawImage>("Icon", StyleDialog.transform))
				.Set("header", Build.Tmp("Header", StyleDialog.transform))
				.Set("contents", Build.Tmp("Contents", StyleDialog.transform));
			OkButton(StyleDialog);

			ModeDialog = Build.Prefab("ModeDialog");
			ModeDialog.AddComponent<ModeUnclokedDialog>()
				.Set("header", Build.Tmp("Header", ModeDialog.transform))
				.Set("contents", Build.Tmp("Contents", ModeDialog.transform))
				.Set("refuseCancelTime", 1f);
			OkButton(ModeDialog);
		}

		static void OkButton(GameObject dialog)
		{
			Build.Button("OKButton", dialog.transform).gameObject.AddComponent<DialogButton>().result = DialogElement.Result.OK;
		}

		// 短いパーティクル: 消えたら ParticleDestroyer が片付ける
		static GameObject Effect(string name)
		{
			var effect = Build.Prefab(name);
			var main = effect.AddComponent<ParticleSystem>().main;
			main.duration = 0.5f;
			effect.AddComponent<ParticleDestroyer>();
			return effect;
		}

		// 背景: 奥の SpriteRenderer と右上へ流れる二枚のレイヤー
		static GameObject BackGround(string name, Color color)
		{
			var bg = Build.Prefab(name);
			var back = bg.AddComponent<SpriteRenderer>();
			back.sprite = BlankSprite;
			back.color = color;
			bg.AddComponent<BackGroundScroller>();
			for (int i = 1; i <= 2; i++)
			{
				var layer = Build.Add<SpriteRenderer>("Layer" + i, bg.transform);
				layer.sprite = BlankSprite;
				layer.transform.localPosition = new Vector3(-2f * i, -i, 0f);
				layer.gameObject.AddComponent<BackGroundLayer>().Set("moveVec", new Vector3(0.6f / i, 0.3f / i, 0f));
			}
			return bg;
		}

		static PanelData MakePanel(string name, Color color, PanelData.Gimmick gimmick = PanelData.Gimmick.None)
		{
			var panel = Build.Asset<PanelData>(name);
			panel.gimmick = gimmick;
			panel.color = color;
			panel.panelPrefab = PanelPrefab;
			panel.eraseEffect = EraseEffect;
			panel.bindPanels = new PanelData[0];
			return panel;
		}

		static void CreatePanels()
		{
			Colours = new[]
			{
				MakePanel("Red", new Color(0.9f, 0.2f, 0.2f)),
				MakePanel("Blue", new Color(0.2f, 0.4f, 0.9f)),
				MakePanel("Green", new Color(0.2f, 0.8f, 0.3f)),
				MakePanel("Yellow", new Color(0.95f, 0.85f, 0.2f)),
				MakePanel("Purple", new Color(0.6f, 0.3f, 0.8f)),
				MakePanel("Orange", new Color(1f, 0.55f, 0.1f)),
			};
			Wall = MakePanel("Wall", Color.gray);
			Wall.area = PanelData.Area.NotWalkable;
			Warp = MakePanel("Warp", new Color(0.3f, 0.9f, 1f), PanelData.Gimmick.Warp);
			SpeedUp = MakePanel("SpeedUp", Color.white, PanelData.Gimmick.SpeedUp);
			Rotate = MakePanel("Rotate", Color.magenta, PanelData.Gimmick.Rotate);
			Panels = Build.Asset<PanelDataList>("PanelDataList");
			Panels.defaultPanel = Colours[0];
			Panels.list = Colours;
			Panels.randomRatios = new[] { 17, 17, 17, 17, 16, 16 };
		}

		// A stage: faces are the cube's six colours (left, right, down, up, front, back) as letters of
		// "rbgypo" (red, blue, green, yellow, purple, orange); lines are the grid's rows from z = 0
		// upward, one letter per x: a colour, # wall, W warp, S speed-up, T rotate. No lines: a random grid.
		// Swipes: right +x, left -x, up +z (next line), down -z.
		static StageStructureData Stage(string name, string faces, int row, int column, params string[] lines)
		{
			var structure = Build.Asset<StageStructureData>(name);
			structure.startRow = row;
			structure.startColumn = column;
			structure.panelData = faces.Select(PanelOf).ToArray();
			// ステージ選択のサムネイル (カラーとグレー)
			Engine.RegisterResource("Sprites/StageThumbnail/" + name + "_c", BlankSprite);
			Engine.RegisterResource("Sprites/StageThumbnail/" + name, BlankSprite);
			if (lines.Length == 0) return structure;
			var data = structure.stageData = Build.Asset<StageData>(name + "Data");
			data.contents = new StageData.StageContents();
			data.contents.Resize(lines[0].Length, lines.Length);
			for (int z = 0; z < lines.Length; z++)
				for (int x = 0; x < lines[z].Length; x++) data.contents[z, x] = PanelOf(lines[z][x]);
			return structure;
		}

		static PanelData PanelOf(char c)
			=> c switch { '#' => Wall, 'W' => Warp, 'S' => SpeedUp, 'T' => Rotate, _ => Colours["rbgypo".IndexOf(c)] };

		static StageLevelData Level(int level, params StageStructureData[] stages)
		{
			var data = Build.Asset<StageLevelData>("Level" + level);
			data.level = level;
			data.stageDataArray = stages;
			return data;
		}

		static void CreateStages()
		{
			// 2-1 のワープ: (x1, z3) から (x0, z1) へ
			var gimmicks = Stage("Stage2-1", "rbgypo", 0, 0, "ySy", "p#T", "#yb", "#W#");
			gimmicks.stageData.CreateWarpData(1, 3).to.Set(0, 1);
			Levels = new[]
			{
				Level(1,
					// right left (青を消し、戻って緑を消す)
					Stage("Stage1-1", "rbgypo", 0, 1, "###", "gb#", "###"),
					// right right up up left left down down (全面赤: 5 つ目でフィーバー)
					Stage("Stage1-2", "rrrrrr", 0, 0, "rrr", "r#r", "rrr"),
					// right right up up left left down down
					Stage("Stage1-3", "rbgypo", 0, 0, "gby", "o#o", "ybg")),
				Level(2,
					// right (加速) right up (回転) up left up (ワープ) down
					gimmicks,
					// up up right right right down down left left left
					Stage("Stage2-2", "oprgyb", 0, 0, "gorp", "b##b", "gpro"),
					// right right right up up up left left left down down down
					Stage("Stage2-3", "ybrgop", 0, 0, "ybgy", "g##p", "b##b", "rpgo")),
			};

			ComboTime = Build.Asset<ComboTimeData>("ComboTimeData")
				.Set("bindDataArray", new[] { (1, 1), (2, 2), (3, 3), (4, 4), (5, 5), (10, 10), (20, 15) }
					.Select(p => new ComboTimeData.BindData { comboCount = p.Item1, time = p.Item2 }).ToArray())
				.Set("limitMaxCombo", 20)
				.Set("limitComboInterval", 5)
				.Set("limitComboAdditionalTime", 10);
			Survival = new[]
			{
				// 全ステージ right left
				SurvivalStages(ChallengeLevel.EASY, 60, 3,
					Stage("EasyA", "rbgypo", 1, 0, "#gb", "###", "###"),
					Stage("EasyB", "oprgby", 0, 2, "###", "###", "rp#"),
					Stage("EasyC", "yrbgop", 1, 1, "###", "#br", "###")),
				// right left, ランダム生成のステージを一つ含む
				SurvivalStages(ChallengeLevel.NORMAL, 50, 3,
					Stage("NormalA", "gbyrpo", 0, 0, "yb#", "###", "###"),
					Stage("NormalB", "bgrpyo", 1, 2, "###", "###", "#rg"),
					Stage("NormalRandom", "rbgypo", 2, 2)),
				// 全ステージ right up left down
				SurvivalStages(ChallengeLevel.HARD, 40, 3,
					Stage("HardA", "rbgypo", 0, 0, "bb#", "go#", "###"),
					Stage("HardB", "pogbry", 1, 1, "###", "#oo", "#gy"),
					Stage("HardC", "bgoyrp", 1, 0, "#gg", "#op", "###")),
			};

			Bind = Build.Asset<StageBindData>("StageBindData");
			Bind.bindDataArray = Enumerable.Range(1, 9).Select(level => new StageBindData.BindData
			{
				stageLevel = level,
				backGround = BackGround("BackGround" + level, new Color(0.5f + level * 0.05f, 0.7f, 0.95f - level * 0.05f)),
				fileName = StageBgms[(level - 1) % StageBgms.Length],
			}).ToArray();
		}

		static SurvivalModeStageData SurvivalStages(ChallengeLevel level, int time, int count, params StageStructureData[] stages)
		{
			var data = Build.Asset<SurvivalModeStageData>("Survival" + level);
			data.level = level;
			data.time = time;
			data.stageCount = count;
			data.comboTimeData = ComboTime;
			data.dataArray = new[] { Level(1, stages) };
			return data;
		}

		static void CreateTables()
		{
			ComboText = Build.Asset<ComboTextData>("ComboTextData")
				.Set("bindDataArray", new[] { (2, "GOOD"), (5, "GREAT"), (10, "EXCELLENT"), (20, "AMAZING") }
					.Select(p => new ComboTextData.BindData { comboCount = p.Item1, text = p.Item2 }).ToArray());
			// EASY は 1-1, NORMAL は 1-3, HARD は 2-3 のクリアで解放
			ModeUnlock = Build.Asset<ModeUnlockData>("ModeUnlockData")
				.Set("dataArray", new[] { (ChallengeLevel.EASY, 1, 1), (ChallengeLevel.NORMAL, 1, 3), (ChallengeLevel.HARD, 2, 3) }
					.Select(p => new ModeUnlockData.BindData { challengeLevel = p.Item1, level = p.Item2, stage = p.Item3 }).ToArray());

			Styles = Build.Asset<PanelTextureDataList>("PanelTextureDataList");
			Styles.textureDataList = new[] { ("DEFAULT", 0), ("STRIPE", 3), ("DOT", 6), ("CHECK", 9), ("NEON", 12) }.Select(p =>
			{
				var style = Build.Asset<PanelTextureData>(p.Item1);
				style.styleName = p.Item1;
				style.unlockCount = p.Item2;
				style.texture = Tex(p.Item1);
				return style;
			}).ToArray();

			// 星の条件: ステージごとのスコアと最大コンボ (既知の手順で最速に解けば届く値)
			ChallengeStars = Build.Asset<ChallengeModeStarAchieveDataList>("ChallengeModeStarAchieveDataList");
			int[,] borders = { { 300, 2 }, { 5000, 8 }, { 5000, 8 }, { 1500, 5 }, { 8000, 10 }, { 12000, 12 } };
			for (int i = 0; i < 6; i++)
			{
				var row = Build.Asset<ChallengeModeStarAchieveData>($"ChallengeStar_{i / 3 + 1}_{i % 3 + 1}");
				row.importName = row.name;
				row.level = i / 3 + 1;
				row.stage = i % 3 + 1;
				row.borderScore = borders[i, 0];
				row.borderCombo = borders[i, 1];
				ChallengeStars.list.Add(row);
			}
			SurvivalStars = Build.Asset<SurvivalModeStarAchieveDataList>("SurvivalModeStarAchieveDataList");
			int[,] survival = { { 300, 600 }, { 300, 700 }, { 1000, 2500 } };
			for (int i = 0; i < 3; i++)
			{
				var row = Build.Asset<SurvivalModeStarAchieveData>("SurvivalStar_" + (ChallengeLevel)i);
				row.importName = row.name;
				row.level = (ChallengeLevel)i;
				row.firstClearBorder = survival[i, 0];
				row.secondClearBorder = survival[i, 1];
				SurvivalStars.list.Add(row);
			}

			MenuTexts = Build.Asset<MenuMsgTextDataList>("MenuMsgTextDataList");
			string[] texts = { "ステージをクリア", "スコア {0} 以上", "最大コンボ {0} 以上", "スコア {0} 以上", "スコア {0} 以上", "全ステージをクリア" };
			for (int i = 0; i < texts.Length; i++)
			{
				var row = Build.Asset<MenuMsgTextData>($"StarRequireText_{i + 1:00}");
				row.importName = row.name;
				row.msg = texts[i];
				MenuTexts.list.Add(row);
			}
		}
	}
}
