/*
 * Maps every scene name the game loads to the static builder that creates that scene's objects, so
 * Engine can build any of them on request by name.
 */
using UnityEngine;

namespace TelvaBex.Host
{
	// Every scene the game loads by name, each built as its scene file would hold it.
	public static partial class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("Boot", Boot);
			// The common scene takes its name from SceneSequencer.CommonSceneName rather than a
			// literal, so it follows whatever that constant holds.
			Engine.RegisterScene(SceneSequencer.CommonSceneName, Common);
			Engine.RegisterScene("Title", Title);
			Engine.RegisterScene("ChallengeSelect", ChallengeSelect);
			Engine.RegisterScene("Game", Game);
			Engine.RegisterScene("GameResultChallenge", GameResultChallenge);
			Engine.RegisterScene("SurvivalSelect", SurvivalSelect);
			Engine.RegisterScene("GameResultSurvival", GameResultSurvival);
			Engine.RegisterScene("GamePause", GamePause);
			Engine.RegisterScene("GameWatchAd", GameWatchAd);
			Engine.RegisterScene("Score", Score);
			Engine.RegisterScene("ScoreChallengeDetail", ScoreChallengeDetail);
			Engine.RegisterScene("StyleSetting", StyleSetting);
		}
	}
}
