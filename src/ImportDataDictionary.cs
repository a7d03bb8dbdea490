/*
 * Holds the imported data lists in one ScriptableObject asset and answers lookups by import name.
 * Each Find method builds its dictionary from the matching list on first use and then keeps it
 * cached. ResetDictionary drops every cache, so the next lookup rebuilds from the current contents
 * of the lists.
 */
using UnityEngine;
using TelvaBex.KataKoto;

/// <summary>
/// ImportDataDictionary.cs : 各シートのデータを格納するデータセット
/// </summary>
namespace TelvaBex
{
    /// <summary>
    /// 各シートのデータを格納したScriptableObject
    /// １つ作成してそれを使いまわす
    /// </summary>
    [CreateAssetMenu(menuName = "TelvaBex/Data/ImprotDataDictionary")]
    public class ImportDataDictionary : ScriptableObject
    {
        public SampleExcelDataList sampleExcelDataList;
        public ChallengeModeStarAchieveDataList challengeStarAchieveDataList;
        public SurvivalModeStarAchieveDataList survivalStarAchieveDataList;
        public MenuMsgTextDataList menuMsgTextDataList;
        /// <summary>
        /// A project folder path kept as a serialized default on the asset.
        /// </summary>
        public string excelDirectory = "Assets/TelvaBex/KataKoto/Game/Excel";

        /// <summary>
        /// Excelのシート名とデータのDictionary
        /// </summary>
        private ImportableObjectDictionary<SampleExcelData> SampleExcelDataDictionary;
        /// <summary>
        /// These caches are private and unserialized, so they start null each time the asset loads
        /// and are filled lazily.
        /// </summary>
        private ImportableObjectDictionary<ChallengeModeStarAchieveData> ChallengeStarAchieveDataDictionary;
        private ImportableObjectDictionary<SurvivalModeStarAchieveData> SurvivalStarAchieveDataDictionary;
        private ImportableObjectDictionary<MenuMsgTextData> MenuMsgTextDataDictionary;

        /// <summary>
        /// エディタ上での変更があった時にDictionaryを再生成する
        /// </summary>
        public void ResetDictionary()
        {
            // Nothing is rebuilt here; each dictionary is rebuilt by its Find method on the next
            // lookup.
            SampleExcelDataDictionary = null;
            ChallengeStarAchieveDataDictionary = null;
            SurvivalStarAchieveDataDictionary = null;
            MenuMsgTextDataDictionary = null;
        }

        public SampleExcelData FindSampleExcelData(string importName)
        {
            if (SampleExcelDataDictionary == null)
            {
                // The dictionary is built once, so later edits to the list are not seen until
                // ResetDictionary is called.
                SampleExcelDataDictionary = sampleExcelDataList.MakeDictionary();
            }
            // Returns null when no item in the list carries this import name.
            return SampleExcelDataDictionary.Find(importName);
        }

        public ChallengeModeStarAchieveData FindChallengeStarAchieveData(string importName)
        {
            if (ChallengeStarAchieveDataDictionary == null)
            {
                ChallengeStarAchieveDataDictionary = challengeStarAchieveDataList.MakeDictionary();
            }
            return ChallengeStarAchieveDataDictionary.Find(importName);
        }

        public SurvivalModeStarAchieveData FindSurvivalStarAchieveData(string importName)
        {
            if (SurvivalStarAchieveDataDictionary == null)
            {
                SurvivalStarAchieveDataDictionary = survivalStarAchieveDataList.MakeDictionary();
            }
            return SurvivalStarAchieveDataDictionary.Find(importName);
        }

        public MenuMsgTextData FindMenuMsgTextData(string importName)
        {
            if (MenuMsgTextDataDictionary == null)
            {
                MenuMsgTextDataDictionary = menuMsgTextDataList.MakeDictionary();
            }
            return MenuMsgTextDataDictionary.Find(importName);
        }

    }
}
