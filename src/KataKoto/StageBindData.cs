/*
 * Binds each stage level number to a background prefab and a file name; StageDataHolder reads the
 * name as the level's BGM.
 */
using System;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/StageBindData")]
    public class StageBindData : ScriptableObject
    {
        [Serializable]
        public class BindData
        {
            public int stageLevel;
            public GameObject backGround;
            public string fileName;
        }

        public BindData[] bindDataArray;
    }
}
