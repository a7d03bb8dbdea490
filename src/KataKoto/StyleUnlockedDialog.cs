/*
 * Dialog that announces an unlocked background style. SetContents expects a StyleDialogElement and
 * fills in the icon, header and body text. It also wires every child DialogButton. A click counts
 * only while DialogManager reports this dialog as active: it then notifies the manager, passes the
 * button's result to the element's callback and plays a sound. IsAcceptCancel stays false until
 * refuseCancelTime seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;

namespace TelvaBex.KataKoto
{
    // 背景スタイル解禁ダイアログ
    public class StyleUnlockedDialog : MonoBehaviour, IDialogContentsSetter
    {
        [SerializeField]
        private RawImage icon = default;
        [SerializeField]
        private TMP_Text header = default;
        [SerializeField]
        private TMP_Text contents = default;

        /// <summary>
        /// Filled lazily by DialogButtons on first access.
        /// </summary>
        private DialogButton[] buttons;     // ダイアログのボタン
        private DialogElement dialogElement;    // ダイアログに入れる値

        /// <summary>
        /// Starts false and is set true only by the timer in Start.
        /// </summary>
        private bool isAcceptCancel;    // キャンセル判定
        [SerializeField]
        private float refuseCancelTime = 1;     // キャンセル拒否する時間

        // ダイアログのボタン
        private DialogButton[] DialogButtons
        {
            get
            {
                // Searched once and then cached, so DialogButtons added later are not picked up.
                if (buttons == null)
                {
                    buttons = GetComponentsInChildren<DialogButton>();
                }
                return buttons;
            }
        }


        // ダイアログを消すメソッド
        public void DestroyDialog()
        {

            Destroy(this.gameObject);
        }

        // 設定しているダイアログエレメントを返す
        public DialogElement GetElement()
        {
            return dialogElement;
        }

        public bool IsAcceptCancel()
        {
            return isAcceptCancel;
        }
        
        // ダイアログを表示したいとき呼ばれる
        public void SetContents(DialogElement element)
        {
            this.dialogElement = element;
    
            // A direct cast, so any element that is not a StyleDialogElement throws
            // InvalidCastException.
            StyleDialogElement styleElement = (StyleDialogElement)element;

            this.icon.texture = styleElement.textureData.texture;
            this.header.text = styleElement.header;
            this.contents.text = styleElement.contents;

            // ダイアログにはめ込む
    
            foreach (var btn in DialogButtons)
            {
                btn.OnClickButton(btn.gameObject.name, false).Subscribe(_ =>
                {
                    // Ignores clicks while another dialog is the active one.
                    if (SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDialog(this))
                    { 
                        // The manager is told about the click before the callback runs.
                        SingletonMonoBehaviour<DialogManager>.Instance.OnClicked(this);
                        element.callback(btn.result);
                        SEPlayer.Instance.PlayOneShot("se004");
                    }

                }).AddTo(this);
            }
        }

        void Start()
        {
            // With the default of 1, cancelling is accepted 1 second after Start. AddTo(this)
            // stops the timer if the dialog is destroyed first.
            Observable.Timer(System.TimeSpan.FromSeconds(this.refuseCancelTime)).Subscribe(_ =>
            {
    
                this.isAcceptCancel = true;

            }).AddTo(this);

        }
    }
}
