using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	/// <summary>
	/// UI parts several scenes hold (as nested prefabs would be): the reward gauge, the star
	/// requirement rows and the three-star evaluation.
	/// </summary>
	public static class Widgets
	{
		public static RewardStyleGauge RewardGauge(Transform parent)
		{
			var gauge = Build.Add<RewardStyleGauge>("RewardStyleGauge", parent);
			var bar = Build.Add<Image>("Gauge", gauge.transform);
			bar.sprite = Assets.BlankSprite;
			bar.rectTransform.sizeDelta = new Vector2(600, 40);
			return gauge
				.Set("contentsCount", 3)
				.Set("textureDataList", Assets.Styles)
				.Set("pointsParent", Build.Obj("Points", gauge.transform).transform)
				.Set("prefab", Assets.RewardContents)
				.Set("gauge", bar)
				.Set("presentIconData", Assets.Present)
				.Set("unlockDialog", Assets.StyleDialog);
		}

		public static StarRequirementView StarRequirements(Transform parent)
		{
			var view = Build.Add<StarRequirementView>("StarRequirementView", parent);
			var rows = new StarRequirementView.BindData[3];
			for (int i = 0; i < rows.Length; i++)
			{
				var star = Build.Add<Image>("RequirementStar" + (i + 1), view.transform);
				star.sprite = Assets.BlankSprite;
				rows[i] = new StarRequirementView.BindData
				{
					starIcon = star.gameObject.AddComponent<IconDataSetter>().Set("colorData", Assets.StarOff),
					starText = Build.Text("StarText" + (i + 1), view.transform, "★"),
					requirementText = Build.Text("RequirementText" + (i + 1), view.transform),
				};
			}
			view.requirementData = rows;
			return view.Set("defaultIcon", Assets.StarOff).Set("achievedIcon", Assets.StarOn);
		}

		public static EvaluationUI Evaluation(string name, Transform parent)
		{
			return Build.Add<EvaluationUI>(name, parent)
				.Set("baseIconData", Assets.StarOff)
				.Set("contentsIconData", Assets.StarOn)
				.Set("unlockedIconData", Assets.StarUnlocked)
				.Set("prefab", Assets.StarIcon)
				.Set("interval", new Vector3(60f, 0f, 0f));
		}
	}
}
