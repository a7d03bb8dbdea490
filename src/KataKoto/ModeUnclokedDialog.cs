/*
 * Dialog content that fills its header and body text from a DialogElement and wires every child
 * DialogButton to the element's callback. A click counts only while DialogManager reports this
 * dialog as active. It then notifies the manager, passes the button's result to the callback and
 * plays a sound effect. IsAcceptCancel stays false until refuseCancelTime seconds after Start, so
 * cancelling is refused during that window.
 */
using UnityEngine;
using TMPro;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class ModeUnclokedDialog : MonoBehaviour, IDialogContentsSetter
    {
        [SerializeField]
        private TMP_Text header;

        [SerializeField]
        private TMP_Text contents;

        [SerializeField]
        private float refuseCancelTime;

        private DialogButton[] buttons;
        private DialogElement dialogElement;

        private bool isAcceptCancel;

        /// <summary>
        /// Child buttons are collected once and cached, so buttons added after the first access are
        /// not wired.
        /// </summary>
        private DialogButton[] DialogButtons
        {
            get
            {
                if (buttons == null)
                {
                    buttons = GetComponentsInChildren<DialogButton>();
                }
                return buttons;
            }
        }

        public bool IsAcceptCancel()
        {
            return isAcceptCancel;
        }

        public DialogElement GetElement()
        {
            return dialogElement;
        }

        public void SetContents(DialogElement element)
        {
            dialogElement = element;
            header.text = element.header;
            contents.text = element.contents;

            foreach(var btn in DialogButtons)
            {
                // Each button's click stream is keyed by its GameObject name, and AddTo ends the
                // subscription when this dialog is destroyed.
                btn.OnClickButton(btn.gameObject.name)
                    .Subscribe(_ =>
                    {
                        if (DialogManager.Instance.IsActiveDialog(this))
                        {
                            DialogManager.Instance.OnClicked(this);
                            element.callback(btn.result);
                            SEPlayer.Instance.PlayOneShot("se004");
                        }
                    })
                    .AddTo(this);
            }
        }

        public void DestroyDialog()
        {
            Destroy(gameObject);
        }

        private void Start()
        {
            // isAcceptCancel flips to true once, after refuseCancelTime seconds; AddTo cancels the
            // timer if the dialog is destroyed first.
            Observable.Timer(System.TimeSpan.FromSeconds(refuseCancelTime))
                .Subscribe(_ =>
                {
                    isAcceptCancel = true;
                })
                .AddTo(this);
        }
    }
}
