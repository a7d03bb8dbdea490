/*
 * Spawns the background prefab for a random level under this transform and starts its scroller.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class RandomBackGroundSetter : MonoBehaviour
    {
        private static readonly int LevelMin = 1;
        private static readonly int LevelMax = 10;

        private void Start()
        {
            // The int overload of Random.Range excludes the maximum, so levels 1 to 9 are picked
            // and never 10.
            var randomLevel = Random.Range(LevelMin, LevelMax);
            var bgPrefab = StageDataHolder.Instance.GetBackGround(randomLevel);

            var element = Instantiate(bgPrefab, transform);
            var scroller = element.GetComponent<BackGroundScroller>();
            scroller.SetUp();
        }
    }
}
