/*
 * Keeps one SaveData for the app's life. Awake loads it from PlayerPrefs. Each time the app is
 * paused, ApplyData copies the current volumes, scores, level, stage, style and play time from the
 * game's singletons into it, and Save then writes it back encrypted. On resume only the
 * elapsed-time timer is restarted. Delete clears the stored keys and replaces the in-memory copy
 * with defaults, which are not written until the next Save.
 */
using UnityEngine;

namespace TelvaBex
{
	public class SaveLoadManager : MonoBehaviour
	{
		const string PlayerPrefsKeyPlain = "PASD"; // PlayerPrefsを使ったセーブデータのキー
		const string PlayerPrefsKeyEncrypt = "PASDE"; // PlayerPrefsを使った暗号化されたセーブデータのキー
		const string PlayerPrefsKeyEncryptPass = "PASDEP"; // 暗号化されたセーブデータを使って暗号化に使ったパスワードのキー

		const uint MaxDisplayedSavedGames = 4;

		SaveData saveData;

		/// <summary>
		/// Returns the live instance, so changes callers make to it are written by the next Save.
		/// </summary>
		public SaveData GetSaveData { get { return saveData; } }

		// =========================================================
		// Public methods
		// =========================================================
		// 保存する
		public void Save()
		{
			SaveToLocal();
		}
		// 削除する
		public void Delete()
		{
			DeleteFromLocal();

			// 新規で上書き
			this.saveData = new SaveData();
		}

		// =========================================================
		// MonoBehaviour methods
		// =========================================================
		void Awake()
		{
			saveData = LoadFromLocal();
		}
		/// <summary>
		/// pauseStatus is true when the app goes to the background and false when it returns; on
		/// return the timer is restarted so the next pause measures from that point.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus) {
				ApplyData();
				Save();
			} else {
				SingletonMonoBehaviour<ElapsedTimeManager>.Instance.ResetStartTime();
			}
		}

		// =========================================================
		// Private methods
		// =========================================================
		// データを反映
		void ApplyData()
		{
			// The timer is read here, before ResetStartTime below, so its value is added to
			// playTime before it restarts.
			saveData.playTime += SingletonMonoBehaviour<ElapsedTimeManager>.Instance.GetTime();

			bool isOnAdfurikunBlock = (!SingletonMonoBehaviour<AdfurikunUtility>.IsNullInstance) && SingletonMonoBehaviour<AdfurikunUtility>.Instance.IsOnProc;
			// 初回プレイ時間と初回進捗状況をまだ送信していないか確認し、初回プレイ時間と初回進捗状況を送信
			// アドフリ通信中なら初回プレイでの送信をしない。初回プレイで画面を開いたまま動画広告を起動した場合に delegate event が呼ばれなくなるため
			if (!saveData.isSendFirstPlayTime && !isOnAdfurikunBlock) {
				int level = SingletonMonoBehaviour<KataKoto.GameData>.Instance.CurrentLevel;
				int stage = SingletonMonoBehaviour<KataKoto.GameData>.Instance.CurrentStage;
				KataKoto.AnalyticsTracker.SendFirstPlayTime((float)saveData.playTime);
				KataKoto.AnalyticsTracker.SendFirstTimeProgress(level, stage);
				saveData.isSendFirstPlayTime = true;
			}

			SingletonMonoBehaviour<ElapsedTimeManager>.Instance.ResetStartTime();

			saveData.bgmVolume = SingletonMonoBehaviour<BGMPlayer>.Instance.MasterVolume;
			saveData.seVolume = SingletonMonoBehaviour<SEPlayer>.Instance.SEMasterVolume;
			saveData.challengeModeScores = SingletonMonoBehaviour<KataKoto.ScoreDataHolder>.Instance.ChallengeModeScores;
			saveData.survivalModeScores = SingletonMonoBehaviour<KataKoto.ScoreDataHolder>.Instance.SurvivalModeScores;
			saveData.currentLevel = SingletonMonoBehaviour<KataKoto.GameData>.Instance.CurrentLevel;
			saveData.currentStage = SingletonMonoBehaviour<KataKoto.GameData>.Instance.CurrentStage;
			saveData.currentStyleName = SingletonMonoBehaviour<KataKoto.GameData>.Instance.SelectedTextureData.Value.styleName;
		}

		// ローカルに保存されているセーブデータを取得
		SaveData LoadFromLocal()
		{
			// Encrypted data is used when both its text and its password are present. Otherwise
			// the plain key is tried, and if that is empty too, a new SaveData with default values
			// is returned.
			string encryptStr = PlayerPrefs.GetString(PlayerPrefsKeyEncrypt, string.Empty);
			string encryptPass = PlayerPrefs.GetString(PlayerPrefsKeyEncryptPass, string.Empty);
			if (string.IsNullOrEmpty(encryptStr) || string.IsNullOrEmpty(encryptPass)) {
				string str = PlayerPrefs.GetString(PlayerPrefsKeyPlain, string.Empty);
				if (!string.IsNullOrEmpty(str)) {
					return SaveData.FromString(str);
				} else {
					return new SaveData();
				}
			} else {
				return SaveData.FromEncryptString(encryptStr, encryptPass);
			}
		}
		// ローカルに保存している記録を書き換える
		void SaveToLocal()
		{
			// The ciphertext and the password from the same encryption call are written to their
			// two keys before PlayerPrefs.Save flushes them, since load needs the matching pair.
			string encryptPass = string.Empty;
			string encryptData = saveData.ToEncryptString(out encryptPass);
			PlayerPrefs.SetString(PlayerPrefsKeyEncrypt, encryptData);
			PlayerPrefs.SetString(PlayerPrefsKeyEncryptPass, encryptPass);
			PlayerPrefs.Save();
		}
		// ローカルに保存しているセーブデータを削除する
		void DeleteFromLocal()
		{
			PlayerPrefs.DeleteKey(PlayerPrefsKeyEncrypt);
			PlayerPrefs.DeleteKey(PlayerPrefsKeyEncryptPass);
			PlayerPrefs.Save();
		}
	}
}
