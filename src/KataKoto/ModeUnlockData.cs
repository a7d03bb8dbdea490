/*
 * Maps each ChallengeLevel to a level and stage pair stored in an array set in the inspector.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    [CreateAssetMenu(menuName = "KataKoto/ModeUnlockData")]
    public class ModeUnlockData : ScriptableObject
    {
        [Serializable]
        public class BindData
        {
            public ChallengeLevel challengeLevel;
            public int level;
            public int stage;
        }

        [SerializeField]
        BindData[] dataArray = default;

        public BindData GetData(ChallengeLevel level)
        {
            // First throws InvalidOperationException when no entry has this level. With
            // duplicates, the earliest entry wins.
            return dataArray.First(data => data.challengeLevel == level);
        }
    }
}
