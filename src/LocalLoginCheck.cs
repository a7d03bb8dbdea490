using UnityEngine;

namespace TelvaBex {
	/**
	* @class LocalLoginCheck
	* @brief Check the local login count and then give an reward
	*/
	public class LocalLoginCheck : MonoBehaviour
	{
		private static readonly int dayResetHour = 5;		// 5時に日付が更新される

		//--------------------------------------------------------------------------------------------
		/**
		* @fn UpdateLoginData
		* @brief ログイン情報を更新
		* @param saveData セーブデータ
		* @param now 現在時刻
		*/
		public static void UpdateLoginData(SaveData saveData, System.DateTime now)
		{
			// 初回起動のときは、日数を記録
			if (saveData.prevLoginDateTime == 0L) {
				saveData.totalLocalLoginCount	  = 1;
				saveData.continuityLocalLoginCount = 1;
			}
			else {
				// 最後にログインしたのがいつか調べる
				System.DateTime prevDateTime	= new System.DateTime(saveData.prevLoginDateTime);

				// ログインの日数を指し示す日付を決める（5時をまわったら新日付とみなす）
				System.DateTime prevDay	= prevDateTime.AddHours(-dayResetHour).Date;
				// Shifting back five hours makes 04:59 count as the previous day; e.g. 03:00 on
				// the 2nd and 23:00 on the 1st are both the 1st.
				System.DateTime nowDay	= now.AddHours(-dayResetHour).Date;

				// ログインの日数を指し示す日付の差で加算を決める
				int adderDay = (nowDay - prevDay).Days;
				// 同じ日ならなにもしない（2回目以降のログイン）
				if (adderDay == 1) {
					// ログイン日数カウントアップ（新規ログイン）
					++saveData.totalLocalLoginCount;
					// Only a gap of exactly one day keeps the streak; zero or negative gaps, such
					// as a clock set back, change nothing.
					++saveData.continuityLocalLoginCount;
				}
				else if (adderDay > 1) {
					// ログイン日数カウントアップ
					++saveData.totalLocalLoginCount;
					// 連続ログイン日数リセット
					saveData.continuityLocalLoginCount = 1;
				}
			}

			// 最後にログインした時刻保存（リミット対策で西暦先頭からの経過時間値として保存）
			saveData.prevLoginDateTime = now.Ticks;
		}
	}
}
