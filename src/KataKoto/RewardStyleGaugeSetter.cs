/*
 * Builds the reward gauge from the player's current star count when the scene starts.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class RewardStyleGaugeSetter : MonoBehaviour
    {
        [SerializeField]
        private RewardStyleGauge rewardGauge;

        private void Start()
        {
            int starCount = GameData.Instance.StarCount.Value;
            rewardGauge.CreateView(starCount);
        }
    }
}
