/*
 * Holds the saved player state (audio volumes, play time and login stats, mode scores, level,
 * stage, style and a first-play flag) and converts it between object, indented JSON, encrypted
 * text and bytes. Each instance converter first renders the object as JSON through ToString and
 * then hands that text to the matching static method. Each From method ends in the same JSON
 * parse, so all three formats share one JSON shape.
 */
using System.Text;
using UnityEngine;

namespace TelvaBex
{
	[System.Serializable]
	public class SaveData
	{
		// バージョン
		[SerializeField]
		public string version = "0.0.1";

		// =========================================================
		// 環境設定
		// =========================================================
		// 音量
		[SerializeField]
		public float bgmVolume = 1f;
		[SerializeField]
		public float seVolume = 1f;

		// プレイ時間
		[SerializeField]
		public double playTime = 0;

		// 初回起動時間（UNIX時刻）
		[SerializeField]
		public long startDateTime = 0;
		// 前回ログイン時間（UNIX時刻）
		[SerializeField]
		public long prevLoginDateTime = 0;

		// 総ローカルログイン数
		[SerializeField]
		public int totalLocalLoginCount = 0;
		// 連続ローカルログイン数
		[SerializeField]
		public int continuityLocalLoginCount = 0;

		// =========================================================
		// ゲームデータ
		// =========================================================
		// チャレンジ問題のスコア
		[SerializeField]
		public KataKoto.ChallengeModeScore[] challengeModeScores;
		// サバイバル問題のスコア
		[SerializeField]
		public KataKoto.SurvivalModeScore[] survivalModeScores;
		// 現在のレベル
		[SerializeField]
		public int currentLevel = 1;
		// 現在のステージ
		[SerializeField]
		public int currentStage = 1;

		// 現在のスタイル名
		[SerializeField]
		public string currentStyleName = "DEFAULT";

		// 初回プレイ時間と初回進捗状況の送信が完了したかどうか
		[SerializeField]
		public bool isSendFirstPlayTime = false;

		/// <summary>
		/// Overrides object.ToString, so logging or formatting an instance as a string yields the
		/// full JSON.
		/// </summary>
		public override string ToString()
		{
			return ToString(this);
		}
		public string ToEncryptString(out string password)
		{
			return ToEncryptString(ToString(), out password);
		}
		public byte[] ToBytes()
		{
			return ToBytes(ToString());
		}

		// =========================================================
		// Static methods
		// =========================================================
		public static string ToString(object obj)
		{
			return JsonUtility.ToJson(obj, true);
		}
		public static SaveData FromString(string str)
		{
			return JsonUtility.FromJson<SaveData>(str);
		}

		/// <summary>
		/// The password comes out of the Cryptography call together with the ciphertext; both must
		/// be stored, since FromEncryptString needs that exact pair to recover the text.
		/// </summary>
		public static string ToEncryptString(string str, out string password)
		{
			string encryptStr = string.Empty;
			Cryptography.EncryptAesBase64(str, out password, out encryptStr);
			return encryptStr;
		}
		public static SaveData FromEncryptString(string encryptStr, string password)
		{
			string str = string.Empty;
			Cryptography.DecryptAesBase64(encryptStr, password, out str);
			return FromString(str);
		}

		/// <summary>
		/// ToBytes and FromBytes both use Encoding.Default, so bytes round-trip only when they are
		/// read back with that same encoding.
		/// </summary>
		public static byte[] ToBytes(string str)
		{
			return Encoding.Default.GetBytes(str);
		}
		public static SaveData FromBytes(byte[] bytes)
		{
			string str = Encoding.Default.GetString(bytes);
			return FromString(str);
		}
	}
}
