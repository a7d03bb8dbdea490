/*
 * Fills a table of star requirements from saved high-score data. Each row shows a condition, and
 * its star and text switch to achievedColor with the achieved icon once that flag is unlocked. One
 * overload covers challenge stages (clear, a score border, a combo border); the other covers
 * survival levels (two borders and a full clear). Rows are picked by the integer value of the
 * achievement enum, so requirementData must be laid out in that order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 星の達成条件表示用クラス
    /// </summary>
    public class StarRequirementView : MonoBehaviour
    {
        /// <summary>
        /// 列ごとのデータ
        /// </summary>
        [System.Serializable]
        public class BindData
        {
            /// <summary>
            /// One row of the table: the star icon, the star label and the requirement text.
            /// </summary>
            public IconDataSetter starIcon = default;
            public Text starText = default;
            public Text requirementText = default;
        }

        /// <summary>
        /// Indexed by the achievement enum's integer value. Indexes at or past the end are skipped
        /// without error.
        /// </summary>
        [SerializeField] public BindData[] requirementData = default;
        [SerializeField] private IconColorData defaultIcon = default;
        [SerializeField] private IconColorData achievedIcon = default;
        [SerializeField] private Color achievedColor = Color.yellow;

        /// <summary>
        /// チャレンジモードの達成状況を反映する
        /// </summary>
        public void SetAchieveData(int level, int stage)
        {
            // Without a score holder nothing changes, and the rows keep what they showed before.
            if (SingletonMonoBehaviour<ScoreDataHolder>.IsNullInstance)
            {
                return;
            }

            // 達成状況の取得
            var score = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetHiScoreData(level, stage);
            // The border values fill the text, while the unlocked flags come from the saved score.
            var achieveData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.ChallengeStarAchieveData.GetAchieveData(level, stage);
            var cleared = score.IsFlagmentUnlocked(ChallengeAchievementOrder.Clear);
            var achievedScore = score.IsFlagmentUnlocked(ChallengeAchievementOrder.Score);
            var achievedCombo = score.IsFlagmentUnlocked(ChallengeAchievementOrder.Combo);

            var messageHolder = SingletonMonoBehaviour<MenuMsgTextHolder>.Instance;
            // Message templates looked up by key. The score and combo templates receive their
            // border as the only format argument.
            var clearText = messageHolder.GetMsgText("StarRequireText_01");
            var scoreText = messageHolder.GetMsgText("StarRequireText_02");
            var comboText = messageHolder.GetMsgText("StarRequireText_03");

            {
                // The enum value picks the row, so the clear condition appears in the row matching
                // its enum value.
                var idx = (int) ChallengeAchievementOrder.Clear;
                SetAchieveContents(idx, clearText);
                SetIsAchieved(idx, cleared);
            }
            {
                var idx = (int) ChallengeAchievementOrder.Score;
                // Formats the score template with the stage's border score.
                SetAchieveContents(idx, string.Format(scoreText, achieveData.borderScore));
                SetIsAchieved(idx, achievedScore);
            }
            {
                var idx = (int) ChallengeAchievementOrder.Combo;
                // Formats the combo template with the stage's border combo.
                SetAchieveContents(idx, string.Format(comboText, achieveData.borderCombo));
                SetIsAchieved(idx, achievedCombo);
            }
        }

        /// <summary>
        /// サバイバルモードの達成状況を反映する
        /// </summary>
        /// <param name="level">難易度</param>
        public void SetAchieveData(ChallengeLevel level)
        {
            if (SingletonMonoBehaviour<ScoreDataHolder>.IsNullInstance)
            {
                return;
            }

            // 達成状況の取得
            var score = SingletonMonoBehaviour<ScoreDataHolder>.Instance.GetHiScoreData(level);
            // Survival borders are looked up per difficulty, not per stage.
            var survivalAchieveData = SingletonMonoBehaviour<ScoreDataHolder>.Instance.SurvivalStarAchieveData.GetAchieveData(level);
            var clearedFirstBorder = score.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearFirstBorder);
            var clearedSecondBorder = score.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearSecondBorder);
            var allClear = score.IsFlagmentUnlocked(SurvivalAchievementOrder.ClearAll);

            var messageHolder = SingletonMonoBehaviour<MenuMsgTextHolder>.Instance;
            var firstSurvivalText = messageHolder.GetMsgText("StarRequireText_04");
            var secondSurvivalText = messageHolder.GetMsgText("StarRequireText_05");
            var thirdSurvivalText = messageHolder.GetMsgText("StarRequireText_06");
            
            {
                var idx = (int) SurvivalAchievementOrder.ClearFirstBorder;

                // The first border value fills the first survival template.
                SetAchieveContents(idx, string.Format(firstSurvivalText,
                                                       survivalAchieveData.firstClearBorder));
                SetIsAchieved(idx, clearedFirstBorder);
            }

            {
                var idx = (int) SurvivalAchievementOrder.ClearSecondBorder;

                SetAchieveContents(idx, string.Format(secondSurvivalText,
                                                      survivalAchieveData.secondClearBorder));
                SetIsAchieved(idx, clearedSecondBorder);
            }

            {
                var idx = (int) SurvivalAchievementOrder.ClearAll;

                // The full clear has no border, so its text is used as is.
                SetAchieveContents(idx, thirdSurvivalText);
                SetIsAchieved(idx, allClear);
            }
        }

        /// <summary>
        /// 達成条件のテキストを反映する
        /// </summary>
        /// <param name="index">反映するインデックス</param>
        /// <param name="contents">反映するテキスト</param>
        private void SetAchieveContents(int index, string contents)
        {
            // Only the upper bound is checked before the row is written.
            if (index >= requirementData.Length)
            {
                return;
            }

            requirementData[index].requirementText.text = contents;
        }

        /// <summary>
        /// 指定したインデックスの星の達成度合を反映する
        /// </summary>
        /// <param name="index">反映するインデックス</param>
        /// <param name="isAchieved">達成しているかどうか</param>
        private void SetIsAchieved(int index, bool isAchieved)
        {
            if (index >= requirementData.Length)
            {
                return;
            }

            // The star and the text share one colour, white until the condition is achieved.
            var starColor = isAchieved ? achievedColor : Color.white;
            var textColor = isAchieved ? achievedColor : Color.white;
            var icon      = isAchieved ? achievedIcon : defaultIcon;
            requirementData[index].requirementText.color = textColor;
            requirementData[index].starText.color = starColor;
            // Swaps the icon data between the default and the achieved look.
            requirementData[index].starIcon.SetIconData(icon);
        }
    }
}
