/*
 * Shows the player's star total against the maximum, zero-padded to three digits, and refreshes
 * whenever GameData's star count changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class PlayerStarInfo : MonoBehaviour
    {
        [SerializeField]
        private Text counterText;

        private void Start()
        {
            if (GameData.IsNullInstance)
            {
                return;
            }

            GameData.Instance.StarCount
                .DistinctUntilChanged()
                .Subscribe(count =>
                {
                    int starMax = StageDataHolder.Instance.GetStarCountMax();
                    // For example, 7 stars out of 120 display as "007 / 120"; values above 999
                    // print in full.
                    counterText.text = string.Format("{0:d3} / {1:d3}", count, starMax);
                })
                .AddTo(this);

        }
    }
}
