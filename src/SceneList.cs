/*
 * Asset that lists scene paths set in the Inspector; the property hands out the serialized list
 * itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelvaBex
{
	/// <summary>
	/// シーンパスのリストを保持するクラス
	/// </summary>
	[CreateAssetMenu(menuName = "TelvaBex/SceneList")]
	public class SceneList : ScriptableObject
	{
		[SerializeField]
		List<string> scenePaths;

		public List<string> ScenePaths { get { return this.scenePaths; } }
	}
}
