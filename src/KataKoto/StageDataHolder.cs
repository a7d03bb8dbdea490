/*
 * A singleton holding stage assets: the survival stage sets, the challenge levels with their stage
 * structures, and a per-level binding of background and BGM. Lookups that use First throw when
 * nothing matches, while those that use Array.Find return null or false. Stage indices are
 * zero-based into each level's stageDataArray.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 作ったステージのデータを保持しておくやつ
    /// </summary>
    public class StageDataHolder : SingletonMonoBehaviour<StageDataHolder>
    {
        [SerializeField]
        SurvivalModeStageData[] survivalStageList = default;

        [SerializeField]
        StageLevelData[] stageLevelDataArray = default;
        public StageLevelData[] StageLevelDataArray => stageLevelDataArray;

        [SerializeField]
        StageBindData stageBindData = default;

        public SurvivalModeStageData GetStageData(ChallengeLevel level)
        {
            // First throws when no survival set has this level.
            return survivalStageList.First(data => data.level == level);
        }

        public StageStructureData GetStageData(int level, int index)
        {
            StageLevelData levelData = Array.Find(stageLevelDataArray, data => data.level == level);
            if (levelData == null) return null;

            // index must lie from 0 to Length - 1 of that level's array, or the access throws.
            return levelData.stageDataArray[index];
        }

        public bool IsExistsNextLevel(int level)
        {
            // Treats the last array element as the final level. With levels 1, 2 and 3, it gives
            // true for 2 and false for 3. An empty array throws.
            StageLevelData last = stageLevelDataArray.Last();
            return last.level > level;
        }

        public bool IsExistsNextStage(int level, int index)
        {
            StageLevelData levelData = Array.Find(stageLevelDataArray, data => data.level == level);
            if (levelData == null) return false;

            // True while a later index exists: with 5 stages, index 3 gives true and index 4 gives
            // false.
            return levelData.stageDataArray.Length - 1 > index;
        }

        public string GetStageBgm(int level)
        {
            // First throws when the level has no binding; GetBackGround does the same.
            StageBindData.BindData bindData = stageBindData.bindDataArray.First(data => data.stageLevel == level);

            return bindData.fileName;
        }

        public GameObject GetBackGround(int level)
        {
            StageBindData.BindData bindData = stageBindData.bindDataArray.First(data => data.stageLevel == level);

            return bindData.backGround;
        }

        /// <summary>
        /// チャレンジモードのラストステージの情報を取得
        /// </summary>
        public StageLevelData GetLastStageData()
        {
            StageLevelData last = null;

            // Scans for the highest level number, so array order does not matter here. An empty
            // array yields null.
            foreach (StageLevelData data in stageLevelDataArray)
            {
                if (last == null || last.level < data.level)
                {
                    last = data;
                }
            }

            return last;
        }

        /// <summary>
        /// スターの最大数を取得
        /// (ステージ数 + クリア特典 + シークレット) * 星3
        /// </summary>
        public int GetStarCountMax()
        {
            // ステージ数
            int stageCount = 0;
            for (int i = 0; i < stageLevelDataArray.Length; i++)
            {
                stageCount += stageLevelDataArray[i].stageDataArray.Length;
            }
            // For example, levels with 5 and 4 stages give 9, and (9 + 3) * 3 = 36.
            int starCount = (stageCount + 3) * 3;

            return starCount;
        }
    }
}
