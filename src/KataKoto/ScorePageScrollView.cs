/*
 * Turns MovePageView pages from the right and left buttons and from horizontal flicks, playing the
 * enter sound after each. The right button moves with sign -1 and the left with +1. A flick uses
 * its horizontal direction, so a rightward flick acts like the left button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class ScorePageScrollView : MonoBehaviour
    {
        [SerializeField]
        private MovePageView movePageView;

        [SerializeField]
        private Button rightButton;

        [SerializeField]
        private Button leftButton;

        [SerializeField]
        private SimpleSoundPlayer soundPlayer;

        private void Start()
        {
            rightButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    movePageView.Move(-1);

                    soundPlayer.PlayEnterSE();
                })
                .AddTo(this);

            leftButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    movePageView.Move(1);

                    soundPlayer.PlayEnterSE();
                })
                .AddTo(this);

            // Only flick gestures in the Ended state that InputGesture judges horizontal turn a
            // page; all other events return early.
            GetComponent<InputGesture>().OnFlickedAsObservable()
                .Subscribe(e =>
                {
                    var sender = e.Sender as FlickGesture;

                    if(sender == null)
                    {
                        return;
                    }

                    if(sender.State != Gesture.GestureState.Ended)
                    {
                        return;
                    }

                    var screenFlick = sender.ScreenFlickVector;

                    if (!InputGesture.IsHorizontalFlick(screenFlick))
                    {
                        return;
                    }

                    // An x of exactly 0 counts as rightward; the sound plays even when Move
                    // returns early because a slide is still running.
                    var sign = screenFlick.x >= 0 ? 1 : -1;

                    movePageView.Move(sign);

                    soundPlayer.PlayEnterSE();
                })
                .AddTo(this);
        }
    }
}
