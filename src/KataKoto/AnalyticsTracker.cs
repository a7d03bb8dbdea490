/*
 * Turns game events into a text value and sends each one through
 * FirebaseAnalyticsTracker.LogEventSelectContent, keyed by one of a fixed set of content-type
 * strings. The class holds no state and all of its methods are static. Counts are padded to three
 * digits, times carry two decimals, and stage positions are written as "level - stage", with extra
 * values appended where a method has more arguments.
 */
using TelvaBex.KataKoto;

namespace TelvaBex.KataKoto {

    /// <summary>
    /// Firebaseのカスタムイベントを登録するための便利クラス
    /// </summary>
    public class AnalyticsTracker {

        /// <summary>
        /// These strings are the keys the events are grouped under, so renaming one sends later
        /// events under a different key.
        /// </summary>
        private static readonly string ContentTotalLoginCount = "TotalLoginCount";            // 総アプリ起動日数
        private static readonly string ContentContinuityLoginCount = "ContinuityLoginCount";  // 連続アプリ起動日数
        private static readonly string ContentFirstPlayTime = "FirstPlayTime";                // 初回プレイ時間
        private static readonly string ContentFirstTimeProgress = "FirstTimeProgress";        // アンロック部分（エキストラ、サバイバル）
        private static readonly string ContentPlayStage = "PlayStage";                        // ステージのプレイ回数
        private static readonly string ContentClearStage = "ClearStage";                      // ステージクリア回数
        private static readonly string ContentPlaySurvival = "PlaySurvival";                  // サバイバルの回数
        private static readonly string ContentResultSurvival = "ResultSurvival";              // サバイバルの結果
        private static readonly string ContentSelectedStyle = "SelectedStyle";                // カスタムのカラー人気
        private static readonly string ContentPlayRewardAd = "PlayRewardAd";                  // 報酬広告視聴の回数

        /// <summary>
        /// The constructor does nothing; every sender is static and needs no instance.
        /// </summary>
        public AnalyticsTracker() {
        }

        /// <summary>
        /// ゲーム起動日数
        /// </summary>
        public static void SendTotalLoginCount(int count) {
            // The "000" format pads to at least three digits, so 7 becomes "007" and 1234 stays
            // "1234"; up to 999, text order then matches numeric order.
            string countNumber = count.ToString("000");
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentTotalLoginCount, countNumber);
        }

        /// <summary>
        /// 連続アプリ起動日数
        /// </summary>
        public static void SendContinuityLoginCount(int count) {
            string countNumber = count.ToString("000");
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentContinuityLoginCount, countNumber);
        }

        public static void SendFirstPlayTime(float time) {
            // "F2" keeps two decimals, so 3.5f becomes "3.50"; the current culture decides the
            // decimal separator.
            string timeText = time.ToString("F2");
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentFirstPlayTime, timeText);
        }

        /// <summary>
        /// アンロック項目のプレイ回数
        /// エキストラ、サバイバル
        /// </summary>
        public static void SendFirstTimeProgress(int level, int stage) {
            // Level 2, stage 5 is sent as "2 - 5".
            string contentString = string.Format("{0} - {1}", level, stage);
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentFirstTimeProgress, contentString);
        }

        /// <summary>
        /// ステージプレイ回数（ステージ毎）
        /// </summary>
        public static void SendStagePlay(int level, int stage) {
            string contentString = string.Format("{0} - {1}", level, stage);
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentPlayStage, contentString);
        }

        /// <summary>
        /// ステージクリア回数（ステージ毎）
        /// </summary>
        public static void SendStageClear(int level, int stage, int flag) {
            // The flag is appended after a colon, so level 2, stage 5, flag 1 is sent as "2 - 5 :
            // 1".
            string contentString = string.Format("{0} - {1} : {2}", level, stage, flag);
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentClearStage, contentString);
        }

        /// <summary>
        /// サバイバルモードプレイ回数（リスタート含む、プレイしたタイミングで引数に何を入れてるかで使い分ける想定です）
        /// </summary>
        public static void SendSurvivalPlay(ChallengeLevel level) {
            // Enum ToString gives the member name, or the number if the value matches no member.
            string contentString = level.ToString();
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentPlaySurvival, contentString);
        }

        /// <summary>
        /// サバイバルモードリザルト（１回のプレイで何ステージまで到達したか？）
        /// </summary>
        public static void SendSurvivalResult(ChallengeLevel level, int clearStage) {
            // The level name and the stage reached are joined by " : ", for example a level name
            // followed by " : 7".
            string contentString = string.Format("{0} : {1}", level.ToString(), clearStage);
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentResultSurvival, contentString);
        }

        /// <summary>
        /// 各ステージで設定されてるカラースタイルの統計
        /// </summary>
        public static void SendSelectedStyle(string styleName) {
            // The style name is sent unchanged.
            string contentString = styleName;
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentSelectedStyle, contentString);
        }

        public static void SendPlayRewardAd(int level, int stage, GameMode mode) {
            // The mode name goes in parentheses after the stage, for example "1 - 3 (" followed by
            // the mode name and ")".
            string contentString = string.Format("{0} - {1} ({2})", level, stage, mode.ToString());
            FirebaseAnalyticsTracker.LogEventSelectContent(ContentPlayRewardAd, contentString);
        }
    }
}
