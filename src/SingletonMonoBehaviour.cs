using UnityEngine;

namespace TelvaBex
{
	/// <summary>
	/// シーン上に一つだけ置くコンポーネントの基底クラス
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		/// <summary>
		/// The live instance; searched for again when none is known or the known one was destroyed.
		/// Null when none exists.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		public static bool IsNullInstance
		{
			get { return Instance == null; }
		}

		protected virtual void Awake()
		{
			if (instance == null)
			{
				instance = this as T;
			}
		}
	}
}
