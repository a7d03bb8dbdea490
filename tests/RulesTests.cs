/*
 * Checks three game rules by calling game types directly rather than through host commands. The
 * first two tests build their objects in memory, while the time-scale test starts the game through
 * Play and waits before using the manager's instance. The "Game" collection keeps these tests from
 * running in parallel with the other tests in it.
 */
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
		public void StarFlagsSetAndClearOneBitEach()
		{
			var score = new ChallengeModeScore();
			// Combo is set and then cleared while Clear stays set, so exactly one flag is left:
			// the count is 1 and not all flags are unlocked.
			score.SetFlagment(ChallengeAchievementOrder.Combo, true);
			score.SetFlagment(ChallengeAchievementOrder.Clear, true);
			score.SetFlagment(ChallengeAchievementOrder.Combo, false);
			Assert.Equal((true, false, 1, false), (score.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear),
				score.IsFlagmentUnlocked(ChallengeAchievementOrder.Combo), score.GetUnlockedFlagCount(), score.IsAllFlagmentUnlocked()));
		}

		[Fact]
		public void RandomPanelsFollowTheRatiosOrFallBackToTheDefault()
		{
			var panels = ScriptableObject.CreateInstance<PanelDataList>();
			panels.defaultPanel = ScriptableObject.CreateInstance<PanelData>();
			panels.list = Enumerable.Range(0, 3).Select(_ => ScriptableObject.CreateInstance<PanelData>()).ToArray();
			// With every weight on the third entry, each of 100 draws must return that same
			// object, not a copy.
			panels.randomRatios = new[] { 0, 0, 100 };
			Assert.All(Enumerable.Range(0, 100), _ => Assert.Same(panels.list[2], StageEditUtility.CreateRandomPanelData(panels)));
			// With all weights at zero, the default panel is expected.
			panels.randomRatios = new[] { 0, 0, 0 };
			Assert.Same(panels.defaultPanel, StageEditUtility.CreateRandomPanelData(panels));
		}

		[Fact]
		public void TimeScaleIsTheProductOfTheScalesNotYetRemoved()
		{
			Play.Start();
			Play.Run("gui ゲーム開始", "wait 4");
			var manager = TimeScaleManager.Instance;
			// Two scales of 0.5 multiply to 0.25. Removing one 0.5 leaves 0.5, and removing the
			// other brings the scale back to 1. These are powers of two, so exact float comparison
			// holds.
			manager.AddTimeScale(0.5f);
			manager.AddTimeScale(0.5f);
			Assert.Equal(0.25f, Time.timeScale);
			manager.RemoveTimeScale(0.5f);
			Assert.Equal(0.5f, Time.timeScale);
			manager.RemoveTimeScale(0.5f);
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
