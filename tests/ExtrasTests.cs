/*
 * Tests the game's extra features by driving it with Play.Run script commands: debug IMGUI
 * windows, sharing, URL opening, backgrounds and UV scrolling, effect, pool and tween helpers, and
 * the lookup rules of several data classes. Play.Run returns the log text those commands produce,
 * and the tests check it together with Engine.GuiLabels and component state. Most tests begin with
 * Play.Start; some rebuild the game mid-test with Play.Restart after saving. The "Game" collection
 * runs these tests one at a time because they share static engine state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TelvaBex.Host;
using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace TelvaBex.Tests
{
	[Collection("Game")]
	public class ExtrasTests
	{
		/// <summary>
		/// Joining the labels with newlines lets one Contains call match text in any label drawn in
		/// the last frame.
		/// </summary>
		static string Labels => string.Join("\n", Engine.GuiLabels);

		/// <summary>
		/// Single throws if no child or more than one child starts with the prefix, so a bare call
		/// works as an existence assertion.
		/// </summary>
		static Transform Child(string parent, string prefix)
			=> GameObject.Find(parent).transform.Cast<Transform>().Single(t => t.name.StartsWith(prefix));

		[Fact]
		public void DebugWindowsShowProgressAndAdsAndRunTheirCommandsInDevelopmentBuildsOnly()
		{
			Play.Start();
			// "dump" prints the debug window's labels. On a fresh start, progress reads 1 - 1 and
			// ads read True.
			var shown = Play.Run("gui ChallengeSelect", "wait 4", "gui Debug", "frames 1", "dump");
			Assert.Contains("[gui label] 進行度: 1 - 1", shown);
			Assert.Contains("[gui label] 広告: True", shown);

			// Completing both modes moves progress to 2 - 3 and the total stars to 27. The toggle
			// turns interstitials off.
			Play.Run("gui CompleteChallengeMode", "gui CompleteSurvivalMode", "gui Interstital On/Off", "frames 1");
			Assert.Contains("進行度: 2 - 3", Labels);
			Assert.Contains("広告: False", Labels);
			Assert.Equal(27, ScoreDataHolder.Instance.GetTotalStarCount());

			// interstitials off: the third scene change (pause menu → select) plays none; on again, the next third does
			string Round() => Play.Run("click StageButton", "wait 3", "click PauseButton", "wait 0.5", "click SelectButton", "wait 3");
			// Each Round makes one pause-menu-to-select change, so three rounds reach the third
			// change. Their logs are concatenated so one assertion covers all three.
			Assert.DoesNotContain("Ad: interstitial", Round() + Round() + Round());
			Play.Run("gui Interstital On/Off");
			Assert.Contains("Ad: interstitial", Round() + Round() + Round());

			// InitData drops the saved progress: the next start has the defaults
			Play.Run("pause on", "gui InitData", "frames 1");
			// The label updates within one frame, before any restart.
			Assert.Contains("進行度: 1 - 1", Labels);
			Play.Restart();
			Play.Run("gui ChallengeSelect", "wait 4");
			Assert.Equal(0, ScoreDataHolder.Instance.GetTotalStarCount());
			Assert.Equal(1, GameData.Instance.CurrentLevel);
			// The dump taken after these two Debug presses holds no progress label.
			Assert.DoesNotContain("進行度", Play.Run("gui Debug", "frames 1", "gui Debug", "frames 1", "dump"));

			// A start with false draws nothing, even with the windows forced visible.
			Play.Start(false);
			Play.Run("wait 4");
			IMGUIWindowOwner.Instance.IsVisibleWindows = true;
			Play.Run("frames 1");
			Assert.Empty(Engine.GuiLabels.Concat(Engine.GuiButtons));
		}

		[Fact]
		public void ShareSendsAScreenshotFromTheDataFolderOnceAtATime()
		{
			Play.Start();
			// Both clicks land before any frame passes, yet only one share goes out.
			var shared = Play.Run("gui ゲーム開始", "wait 4", "click ShareButton", "click ShareButton", "frames 2");
			// Exactly one screenshot file is written to the data folder, named screenshot plus one
			// to four digits.
			var shot = Assert.Single(Directory.GetFiles(Play.DataDir, "screenshot*.png"));
			Assert.Matches(@"screenshot\d{1,4}\.png$", shot);
			Assert.Single(Regex.Matches(shared, "Share: "));
			// The shared text is the tag, the link and then the full path of that screenshot file.
			Assert.Contains("Share: #ポプテピピック http://www.studio.example/game " + shot, shared);
		}

		[Fact]
		public void SiteButtonOpensItsUrlAndAnEmptyOneOpensNothingNamed()
		{
			Play.Start();
			// The site button logs the URL that the OpenURL component holds.
			Assert.Contains("OpenURL: https://www.example.com/katakoto/", Play.Run("gui ゲーム開始", "wait 4", "click SiteButton"));
			// With the field blanked, the log line still appears, with nothing after the prefix.
			Object.FindObjectOfType<OpenURL>().URLNameForAndroid = "";
			Assert.Contains("OpenURL: " + Environment.NewLine, Play.Run("click SiteButton"));
		}

		[Fact]
		public void GameBackgroundFollowsTheLevelAndCrossfadesWithFever()
		{
			Play.Start();
			Play.Run("gui ゲーム開始", "wait 4");
			GameData.Instance.CurrentStage = 3;
			// 1-2 is all red: the fifth erase starts fever
			Play.Run("click ChallengeButton", "wait 3", "click StageButton 2", "wait 3");
			var normal = Child("BackGround", "BackGround1(Clone)").gameObject;
			var fever = Child("BackGround", "FeverBackGround").gameObject;
			Assert.False(fever.activeSelf);
			// Five erases on the all-red stage start fever.
			Play.Run("swipe right", "wait 0.5", "swipe right", "wait 0.5", "swipe up", "wait 0.5", "swipe up", "wait 0.5", "swipe left", "wait 0.5");
			// Right after fever starts, both backgrounds are active while they crossfade.
			Assert.True(fever.activeSelf && normal.activeSelf);
			float alpha = normal.GetComponent<SpriteRenderer>().color.a;
			// Mid-fade, the normal alpha lies between 0.6 and 0.9, and the fever sprite and its
			// layer hold the complement to three places. For example, 0.75 pairs with 0.25.
			Assert.InRange(alpha, 0.6f, 0.9f);
			Assert.Equal(1f - alpha, fever.GetComponent<SpriteRenderer>().color.a, 3);
			Assert.Equal(1f - alpha, fever.transform.Find("Layer1").GetComponent<SpriteRenderer>().color.a, 3);
			Play.Run("wait 1");
			// One second later the fade has finished and the normal background is switched off.
			Assert.False(normal.activeSelf);
			// fever lasts 10 s, then the stage background fades back in
			Play.Run("wait 10");
			Assert.True(normal.activeSelf);
			Assert.False(fever.activeSelf);
			// After fever ends, the normal background is back at full alpha.
			Assert.True(normal.GetComponent<SpriteRenderer>().color.a >= 1f);

			GameData.Instance.CurrentLevel = 2;
			GameData.Instance.CurrentStage = 1;
			Play.Run("click PauseButton", "wait 0.5", "click SelectButton", "wait 3", "click StageButton", "wait 3");
			// Level 2 stage 1 must load the BackGround2 prefab; Child throws otherwise.
			Child("BackGround", "BackGround2(Clone)");
		}

		[Fact]
		public void TitleScrollsARandomLevelsBackgroundAndUvScrollMovesOffsets()
		{
			var names = new System.Collections.Generic.HashSet<string>();
			Transform bg = null;
			// Six separate starts, so the random pick of title background has several chances to
			// differ.
			for (int i = 0; i < 6; i++)
			{
				Play.Start();
				Play.Run("gui ゲーム開始", "wait 4");
				// bg keeps the last start's background for the scroll checks below.
				names.Add((bg = Child("BackGround", "BackGround")).name);
			}
			Assert.All(names, name => Assert.Matches(@"^BackGround[1-9]\(Clone\)$", name));
			// At least two distinct backgrounds over six starts shows the choice varies.
			Assert.True(names.Count > 1);
			var layer = bg.Find("Layer1");
			var start = layer.localPosition;
			Play.Run("wait 1");
			// One second moves the layer 0.6 in x and 0.3 in y, so it drifts at those rates per
			// second.
			Assert.Equal(start.x + 0.6f, layer.localPosition.x, 2);
			Assert.Equal(start.y + 0.3f, layer.localPosition.y, 2);
			// 10-wide sprites: past x = 10 the layer jumps back along its path to x = -10
			Play.Run("wait 20");
			// About 21 s at 0.6 per second adds 12.6 to x, which passes 10. The position must
			// therefore have wrapped into the range from -10 to the start.
			Assert.InRange(layer.localPosition.x, -10f, start.x);

			// Two bindings scroll different texture slots on the same material, each by its own
			// vector.
			var scroll = Build.Add<MeshRenderer>("UV").gameObject.AddComponent<UVScroll>().Set("bindDataArray", new[]
			{
				new UVScroll.BindData { scrollVec = new Vector2(0.5f, 0f), texName = "_MainTex" },
				new UVScroll.BindData { scrollVec = new Vector2(0f, -1f), texName = "_DetailTex" },
			});
			Play.Run("wait 2");
			var material = scroll.GetComponent<Renderer>().material;
			// After 2 s the main texture's x offset is 0.5 × 2 = 1 and the detail texture's y
			// offset is -1 × 2 = -2, each to one decimal.
			Assert.Equal(1f, material.GetTextureOffset("_MainTex").x, 1);
			Assert.Equal(-2f, material.GetTextureOffset("_DetailTex").y, 1);
		}

		[Fact]
		public void EffectsAndHelpersWorkAsThePrefabsHoldThem()
		{
			Play.Start();
			Play.Run("gui ゲーム開始", "wait 4");

			// combo effects: tinted in turn, removed once their particles die
			var effect = Build.Prefab("Effect");
			effect.AddComponent<SpriteRenderer>();
			var main = effect.AddComponent<ParticleSystem>().main;
			main.duration = 0.5f;
			effect.AddComponent<ParticleDestroyer>();
			var creator = Build.Add<ComboEffectCreator>("Combo").Set("effectPrefab", effect)
				.Set("comboColors", new[] { Color.white, Color.yellow, Color.gray });
			// Four calls but three children are expected, so one of these combo counts makes no
			// effect.
			foreach (int combo in new[] { 0, 1, 3, 4 }) creator.CreateEffect(combo);
			var colors = creator.transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().color);
			Assert.Equal(new[] { Color.white, Color.gray, Color.white }, colors.ToArray());
			Play.Run("wait 0.3");
			// At 0.3 s all three effects still exist; by 0.6 s, past the 0.5 s duration, all are
			// gone.
			Assert.Equal(3, creator.transform.Cast<Transform>().Count());
			Play.Run("wait 0.3");
			Assert.Empty(creator.transform.Cast<Transform>());

			var doomed = Build.Button("Close", null);
			doomed.onClick.AddListener(doomed.gameObject.AddComponent<SelfDestroyer>().DestroySelf);
			Play.Run("click Close");
			// Unity's overloaded == reports a destroyed object as null, which shows the click
			// destroyed the button's own object.
			Assert.True(doomed == null);

			// the pool: two made up front, a third on demand, then the first again
			var pool = Build.Add<PrefabObjectPool>("Pool").Set("prefab", Build.Prefab("Item")).Set("defaultSpawn", 2).Set("maxSpawn", 3);
			// The parent is set on the pool's own transform, so spawned items can be counted as
			// its children.
			pool.Set("parent", pool.transform);
			// One frame lets the pool make its default two items, all inactive.
			Play.Run("frames 1");
			Assert.True(pool.transform.Cast<Transform>().All(t => !t.gameObject.activeSelf));
			var got = Enumerable.Range(0, 4).Select(_ => pool.GetAvailableObj()).ToArray();
			Assert.Equal(3, got.Distinct().Count());
			// maxSpawn is 3, so the fourth request hands back the first object instead of making
			// another.
			Assert.Same(got[0], got[3]);
			got[1].SetActive(false);
			// A deactivated object is free again and is the next one handed out.
			Assert.Same(got[1], pool.GetAvailableObj());

			// tweens run from the authored values and start over on each enable
			var prefab = Build.Prefab("Tween");
			var image = prefab.AddComponent<Image>();
			prefab.AddComponent<TweenSimpleFade>().Set("loopCount", 1).Set("to", 0f);
			prefab.AddComponent<TweenSimpleMove>().Set("loopCount", 1).Set("to", new Vector3(10f, 0f, 0f));
			prefab.AddComponent<TweenSimpleRotate>().Set("loopCount", 1).Set("to", new Vector3(0f, 0f, 90f));
			prefab.AddComponent<TweenSimpleScale>().Set("loopCount", 1).Set("to", new Vector3(2f, 2f, 2f));
			var tween = Object.Instantiate(prefab);
			for (int round = 0; round < 2; round++)
			{
				// Halfway through, each tween sits midway from the authored values: alpha 1 to 0
				// gives 0.5, x 0 to 10 gives 5, 0 to 90 degrees gives 45, and scale 1 to 2 gives
				// 1.5.
				Play.Run("wait 0.5");
				Assert.Equal(0.5f, tween.GetComponent<Image>().color.a, 1);
				Assert.Equal(5f, tween.transform.localPosition.x, 1);
				Assert.Equal(45f, tween.transform.localRotation.eulerAngles.z, 0);
				Assert.Equal(1.5f, tween.transform.localScale.x, 1);
				// the fade's end switches the object off
				Play.Run("wait 0.6");
				// By 1.1 s the fade has ended and turned the object off.
				Assert.False(tween.activeSelf);
				// Enabling the object again restarts every tween, so the next round sees the same
				// midpoint values.
				tween.SetActive(true);
			}
		}

		[Fact]
		public void LookupAndBookkeepingRules()
		{
			// ImportDataDictionary: rows by import name in each list; rows added later show after ResetDictionary
			T Row<T>(string name) where T : ImportableObjectBase
			{
				var row = ScriptableObject.CreateInstance<T>();
				row.importName = name;
				return row;
			}
			var dictionary = ScriptableObject.CreateInstance<ImportDataDictionary>();
			dictionary.sampleExcelDataList = ScriptableObject.CreateInstance<SampleExcelDataList>();
			dictionary.challengeStarAchieveDataList = ScriptableObject.CreateInstance<ChallengeModeStarAchieveDataList>();
			dictionary.survivalStarAchieveDataList = ScriptableObject.CreateInstance<SurvivalModeStarAchieveDataList>();
			dictionary.menuMsgTextDataList = ScriptableObject.CreateInstance<MenuMsgTextDataList>();
			var sample = Row<SampleExcelData>("S");
			var star = Row<ChallengeModeStarAchieveData>("C");
			var survival = Row<SurvivalModeStarAchieveData>("V");
			var text = Row<MenuMsgTextData>("M");
			dictionary.sampleExcelDataList.list.Add(sample);
			// A null entry in a list is skipped during lookup without an error.
			dictionary.challengeStarAchieveDataList.list.AddRange(new[] { null, star });
			dictionary.survivalStarAchieveDataList.list.Add(survival);
			dictionary.menuMsgTextDataList.list.Add(text);
			Assert.Same(sample, dictionary.FindSampleExcelData("S"));
			Assert.Same(star, dictionary.FindChallengeStarAchieveData("C"));
			Assert.Same(survival, dictionary.FindSurvivalStarAchieveData("V"));
			Assert.Same(text, dictionary.FindMenuMsgTextData("M"));
			// Names are looked up per list, so "S", which is only a sample row, is not found among
			// the challenge rows.
			Assert.Null(dictionary.FindChallengeStarAchieveData("S"));
			var later = Row<MenuMsgTextData>("M2");
			dictionary.menuMsgTextDataList.list.Add(later);
			// A row added after earlier lookups stays unseen until ResetDictionary rebuilds the
			// lookup.
			Assert.Null(dictionary.FindMenuMsgTextData("M2"));
			dictionary.ResetDictionary();
			Assert.Same(later, dictionary.FindMenuMsgTextData("M2"));

			// SceneLoadTracker: load times per scene (-1 unknown), progress averaged over every scene it knows
			var tracker = new SceneLoadTracker();
			tracker.StartLoad("Title");
			tracker.StopLoad();
			Assert.StartsWith("LoadScene: 'Title', ", tracker.GetLog());
			// The recorded time falls between 0 and 1000; a scene never timed gives -1.
			Assert.InRange(tracker.GetLoadTime("Title"), 0, 1000);
			Assert.Equal(-1, tracker.GetLoadTime("Game"));
			tracker.ClearLoadTimes();
			Assert.Equal(-1, tracker.GetLoadTime("Title"));
			tracker.InitProgress("Common");
			tracker.InitProgress("Game");
			tracker.UpdateProgress(0.9f);
			// UpdateProgress set 0.9 on Title, the scene last started by StartLoad. A scene it
			// never heard of reads 0.
			Assert.Equal(0.9f, tracker.GetProgress("Title"));
			Assert.Equal(0f, tracker.GetProgress("Score"));
			// The tracker knows Title, Common and Game, so the total is (0.9 + 0 + 0) / 3 = 0.3.
			Assert.Equal(0.3f, tracker.GetTotalProgress(), 4);
			tracker.ClearProgresses();
			Assert.Equal(0f, tracker.GetTotalProgress());

			// StageContents: Reset overwrites every cell, FillInEmpty only the empty ones
			PanelData red = ScriptableObject.CreateInstance<PanelData>(), blue = ScriptableObject.CreateInstance<PanelData>();
			var contents = new StageData.StageContents();
			contents.Resize(2, 2);
			contents[0, 1] = blue;
			// Only the three unset cells get red; the blue one stays.
			contents.FillInEmpty(red);
			Assert.Equal(new[] { red, blue, red, red }, new[] { contents[0, 0], contents[0, 1], contents[1, 0], contents[1, 1] });
			contents.ResetPanelData(blue);
			Assert.Same(blue, contents[1, 0]);
			// ResetPanelData overwrites every cell, including those that held red.
			Assert.Same(blue, contents[0, 0]);

			// CreateWarpData: a new entry starting at that cell, then that one again
			var stage = ScriptableObject.CreateInstance<StageData>();
			var warp = stage.CreateWarpData(1, 3);
			// Asking for the same cell again returns the existing entry instead of adding one.
			Assert.Same(warp, stage.CreateWarpData(1, 3));
			Assert.Same(warp, stage.GetWarpData(1, 3));
			// Coordinates are ordered, so (3, 1) is a different cell from (1, 3), and the layer
			// ends with two entries.
			Assert.NotSame(warp, stage.CreateWarpData(3, 1));
			Assert.Equal(2, stage.warpLayer.Count);

			// ComboTextData: nothing below the first tier, the next tier up to it, the last past all
			var tiers = ScriptableObject.CreateInstance<ComboTextData>().Set("bindDataArray", new[] { (2, "GOOD"), (5, "GREAT"), (10, "EXCELLENT") }
				.Select(p => new ComboTextData.BindData { comboCount = p.Item1, text = p.Item2 }).ToArray());
			// Thresholds 2, 5 and 10: 1 is below all, so it gets the empty string. 3 is past 2 but
			// not past 5, so it gets GREAT, and 5 itself also gets GREAT. 99 is past every tier,
			// so it gets EXCELLENT.
			Assert.Equal(new[] { "", "GOOD", "GREAT", "GREAT", "EXCELLENT", "EXCELLENT" },
				new[] { 1, 2, 3, 5, 6, 99 }.Select(tiers.GetComboText));
		}
	}
}
