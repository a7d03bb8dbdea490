using System.Linq;
using TelvaBex.KataKoto;
using UnityEngine;
using Xunit;

namespace TelvaBex.Tests
{
	/// <summary>
	/// The star flags, the random panel choice and the time-scale product.
	/// </summary>
	[Collection("Game")]
	public class RulesTests
	{
		[Fact]
		public void StarFlagsSetAndClearOneBitAndCountAllThree()
		{
			var score = new ChallengeModeScore();
			score.SetFlagment(ChallengeAchievementOrder.Combo, true);
			Assert.True(score.IsFlagmentUnlocked(ChallengeAchievementOrder.Combo));
			Assert.False(score.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear));
			Assert.Equal(1, score.GetUnlockedFlagCount());
			score.SetFlagment(ChallengeAchievementOrder.Clear, true);
			score.SetFlagment(ChallengeAchievementOrder.Combo, false);
			Assert.Equal((true, false, 1), (score.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear), score.IsFlagmentUnlocked(ChallengeAchievementOrder.Combo), score.GetUnlockedFlagCount()));
			Assert.False(score.IsAllFlagmentUnlocked());
			score.SetAllUnlocked();
			Assert.Equal((true, 3), (score.IsAllFlagmentUnlocked(), score.GetUnlockedFlagCount()));
			Assert.Equal(32, (-1).Count32bit());
		}

		[Fact]
		public void RandomPanelsFollowTheRatiosOrFallBackToTheDefault()
		{
			var panels = ScriptableObject.CreateInstance<PanelDataList>();
			panels.defaultPanel = ScriptableObject.CreateInstance<PanelData>();
			panels.list = Enumerable.Range(0, 3).Select(_ => ScriptableObject.CreateInstance<PanelData>()).ToArray();
			panels.randomRatios = new[] { 0, 100, 0 };
			Assert.All(Enumerable.Range(0, 50), _ => Assert.Same(panels.list[1], StageEditUtility.CreateRandomPanelData(panels)));
			panels.randomRatios = new[] { 50, 0, 50 };
			var picked = Enumerable.Range(0, 200).Select(_ => StageEditUtility.CreateRandomPanelData(panels)).Distinct().ToList();
			Assert.Equal(2, picked.Count);
			Assert.DoesNotContain(panels.list[1], picked);
			Assert.DoesNotContain(panels.defaultPanel, picked);
			panels.randomRatios = new[] { 0, 0, 0 };
			Assert.Same(panels.defaultPanel, StageEditUtility.CreateRandomPanelData(panels));
		}

		[Fact]
		public void TimeScaleIsTheProductOfTheScalesNotYetRemoved()
		{
			Play.Start();
			Play.Run("gui ゲーム開始", "wait 4");
			var manager = TimeScaleManager.Instance;
			manager.AddTimeScale(0.5f);
			manager.AddTimeScale(0.5f);
			Assert.Equal(0.25f, Time.timeScale);
			manager.AddTimeScale(0f);
			Assert.Equal(0f, Time.timeScale);
			manager.RemoveTimeScale(0f);
			manager.RemoveTimeScale(0.5f);
			Assert.Equal(0.5f, Time.timeScale);
			manager.RemoveTimeScale(0.5f);
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
