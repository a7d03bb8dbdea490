/*
 * Drives the game through Play: each test starts in a fresh data folder, issues host commands such
 * as gui, wait, key, frames, dump and pause, and checks what they print along with game singletons
 * and PlayerPrefs. The tests cover the debug start menu against the release start, fade handling,
 * saving and reloading across restarts, and login-day counting. Restart keeps the last data
 * folder, so a save written in one run is read by the next. The login test skips the host and
 * feeds chosen times to LocalLoginCheck.
 */
using System;
using System.IO;
using System.Linq;
using TelvaBex.KataKoto;
using UnityEngine;
using Xunit;

namespace TelvaBex.Tests
{
	[Collection("Game")]
	public class StartTests
	{
		[Fact]
		public void DevelopmentBuildShowsTheStartMenuThenFadesIntoTheTitle()
		{
			Play.Start();
			var menu = Play.Run("dump");
			Assert.Contains("scenes: Boot", menu);
			foreach (var label in new[] { "ゲーム開始", "ChallengeSelect", "SurvivalSelect", "Score" })
				Assert.Contains("[gui button] " + label, menu);

			Play.Run("gui ゲーム開始", "wait 1");
			// One second after the button is pressed, the screen is already nearly faded out.
			Assert.True(TransitionScreen.Instance.fadeAlpha > 0.9f);
			var title = Play.Run("wait 3", "dump");
			Assert.Contains("scenes: Boot, Common, Title", title);
			Assert.Contains("[button] ChallengeButton", title);
			Assert.Contains("Audio: play bgm001", title);
			// Splitting on "bad argument" gives one more piece than there are occurrences, so
			// these three commands together must print exactly three.
			Assert.Equal(3, Play.Run("key Escape", "frames x", "wait x").Split("bad argument").Length - 1);
			Assert.DoesNotContain("[gui button] ゲーム開始", title);
			Assert.Equal(0f, TransitionScreen.Instance.fadeAlpha);
			// a fade started during another takes over: the first one no longer ends it
			TransitionScreen.Instance.StartFadeOut(1f);
			Play.Run("wait 0.5");
			TransitionScreen.Instance.StartFadeIn(1f);
			Play.Run("wait 0.6");
			// The fade-out would have run its full second by now (0.5 + 0.6 = 1.1 s), yet it no
			// longer finishes the fade.
			Assert.False(TransitionScreen.Instance.finished);
			Play.Run("wait 0.5");
			// The fade-in is now 1.1 s into its one second, so it has finished.
			Assert.True(TransitionScreen.Instance.finished);

			// a scene list's button opens that scene instead of the title
			Play.Start();
			// Start makes a new data folder, so this run begins again from the debug menu.
			Assert.Contains("scenes: Boot, Common, SurvivalSelect", Play.Run("gui SurvivalSelect", "wait 4", "dump"));
		}

		[Fact]
		public void ReleaseBuildStartsAtTheTitleWithoutMenuOrLogs()
		{
			Play.Start(false);
			// In the release start, no debug menu buttons appear even in the first frames.
			Assert.DoesNotContain("[gui button]", Play.Run("frames 2", "dump"));
			var title = Play.Run("wait 4", "dump");
			Assert.Contains("scenes: Boot, Common, Title", title);
			Assert.DoesNotContain("[gui", title);
			Assert.DoesNotContain("[SceneSequencer]", title);
		}

		[Fact]
		public void SaveDataIsWrittenEncryptedAndReadBackByTheNextStart()
		{
			Play.Start();
			var first = Play.Run("gui ゲーム開始", "wait 4");
			Assert.Contains("TotalLoginCount 001", first);
			Assert.Contains("ContinuityLoginCount 001", first);
			// The first start must already have stored a non-empty value under this key.
			Assert.NotEmpty(PlayerPrefs.GetString("PASDE", string.Empty));

			// progress and style as the result and style screens leave them
			GameData.Instance.CurrentLevel = 2;
			GameData.Instance.CurrentStage = 3;
			GameData.Instance.SetTextureData(StyleDataHolder.Instance.GetStyleData("DOT"));
			var paused = Play.Run("wait 1", "pause on");
			Assert.Contains("FirstPlayTime", paused);
			// Every file in the data folder is read as text, and the style field name must not
			// appear there in plain form.
			var files = string.Concat(Directory.GetFiles(Play.DataDir).Select(File.ReadAllText));
			Assert.DoesNotContain("currentStyleName", files);
			Assert.True(GameData.Instance.GetSaveLoadManager.GetSaveData.playTime > 0);

			// A release restart in the same folder must bring back level 2, stage 3 and the DOT
			// style.
			Play.Restart(false);
			Play.Run("wait 4");
			Assert.Equal(2, GameData.Instance.CurrentLevel);
			Assert.Equal(3, GameData.Instance.CurrentStage);
			Assert.Equal("DOT", GameData.Instance.SelectedTextureData.Value.styleName);
		}

		[Fact]
		public void WithoutTheEncryptedPairThePlainSaveIsRead()
		{
			Play.Start();
			Play.Run("gui ゲーム開始", "wait 4");
			// The encrypted key is removed and a plain save is written, so the restart can only
			// load stage 2 and the 0.5 SE volume from the plain one.
			PlayerPrefs.DeleteKey("PASDEP");
			PlayerPrefs.SetString("PASD", new SaveData { currentStage = 2, seVolume = 0.5f }.ToString());
			PlayerPrefs.Save();
			Play.Restart();
			Play.Run("gui ゲーム開始", "wait 4");
			Assert.Equal(2, GameData.Instance.CurrentStage);
			Assert.Equal(0.5f, SEPlayer.Instance.SEMasterVolume, 3);
		}

		[Fact]
		public void LoginDaysTurnAtFiveAndAStreakBreaksAfterAMissedDay()
		{
			var data = new SaveData();
			var noon = new DateTime(2024, 5, 1, 12, 0, 0);
			(int, int) Login(DateTime at)
			{
				LocalLoginCheck.UpdateLoginData(data, at);
				return (data.totalLocalLoginCount, data.continuityLocalLoginCount);
			}
			// Sixteen hours after noon is four in the morning and still counts as the same day. At
			// seventeen hours the day has turned, so both counts rise to 2.
			Assert.Equal((1, 1), Login(noon));
			Assert.Equal((1, 1), Login(noon.AddHours(16)));
			Assert.Equal((2, 2), Login(noon.AddHours(17)));
			// Four days after the first login, a day has been missed, so the total becomes 3 and
			// the streak drops to 1. A login at an earlier time after that changes neither count.
			Assert.Equal((3, 1), Login(noon.AddDays(4)));
			Assert.Equal((3, 1), Login(noon.AddDays(3)));
		}
	}
}
