/*
 * Builds UI pieces that several scenes share: the reward gauge, the star-requirement view and its
 * closable panel, and the star icons. Each builder creates its objects under the given parent,
 * fills the component's serialized fields from Assets through Set, and returns the component. Star
 * is reused by StarRequirements and ResultStars, so every star starts with the off colour data.
 */
using TelvaBex.KataKoto;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.Host
{
	// いくつものシーンが持つ UI 部品 (入れ子のプレハブにあたる): 報酬ゲージ、星の条件、三つ星の評価
	public static class Widgets
	{
		/// <summary>
		/// Builds the reward gauge with three contents, a 600 by 40 bar and an empty Points parent,
		/// and fills its data from Assets.
		/// </summary>
		public static RewardStyleGauge RewardGauge(Transform parent)
		{
			var gauge = Build.Add<RewardStyleGauge>("RewardStyleGauge", parent);
			var bar = Build.Add<Image>("Gauge", gauge.transform);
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
			// Three rows, one per star. Object names are numbered from 1, so row 0 uses
			// RequirementStar1, StarText1 and RequirementText1.
			var rows = new StarRequirementView.BindData[3];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = new StarRequirementView.BindData
				{
					starIcon = Star("RequirementStar" + (i + 1), view.transform),
					starText = Build.Text("StarText" + (i + 1), view.transform, "★"),
					requirementText = Build.Text("RequirementText" + (i + 1), view.transform),
				};
			}
			view.requirementData = rows;
			return view.Set("defaultIcon", Assets.StarOff).Set("achievedIcon", Assets.StarOn);
		}

		// 押すと閉じる前面パネルと、その上の星の条件
		public static (GameObject, StarRequirementView) Requirements(Transform parent)
		{
			var front = Build.Button("FrontPanel", parent);
			// Clicking the panel hides the panel itself, together with the requirement view under
			// it.
			front.onClick.AddListener(() => front.gameObject.SetActive(false));
			var view = StarRequirements(front.transform);
			// The panel is hidden only after its children exist, so the whole group starts closed.
			front.gameObject.SetActive(false);
			return (front.gameObject, view);
		}

		public static IconDataSetter Star(string name, Transform parent)
		{
			return Build.Add<Image>(name, parent).gameObject.AddComponent<IconDataSetter>().Set("colorData", Assets.StarOff);
		}

		public static IconDataSetter[] ResultStars(Transform parent)
		{
			return new[] { Star("Star1", parent), Star("Star2", parent), Star("Star3", parent) };
		}

		public static EvaluationUI Evaluation(Transform parent)
		{
			// Star icons are spaced 60 units apart along x.
			return Build.Add<EvaluationUI>("Evaluation", parent)
				.Set("baseIconData", Assets.StarOff)
				.Set("contentsIconData", Assets.StarOn)
				.Set("unlockedIconData", Assets.StarUnlocked)
				.Set("prefab", Assets.StarIcon)
				.Set("interval", new Vector3(60f, 0f, 0f));
		}
	}
}
