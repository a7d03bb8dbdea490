/*
 * Instantiates dialog prefabs under this object and stacks their IDialogContentsSetter components,
 * so only the top dialog counts as active. A shared back button is shown while the stack holds any
 * dialog. A dialog's own button closes it through OnClicked only if that dialog is on top. The
 * back button pops the top dialog with a Cancel result if that dialog accepts cancel, and
 * DestroyAllDialog tears the whole stack down.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TelvaBex.KataKoto {

    public class DialogManager : SingletonMonoBehaviour<DialogManager> {

        [SerializeField]
        private Button backButton;

        // ダイアログを積んであるスタック
        private Stack<IDialogContentsSetter> dialogStack = new Stack<IDialogContentsSetter>();

        /// <summary>
        /// ダイアログの生成
        /// </summary>
        /// <param name="prefab">Dialog用のPrefab</param>
        public void CreateDialog(GameObject prefab, DialogElement element) {
            // Prefabを生成
            var obj = Instantiate(prefab, transform);
            // スタックに詰める
            var setter = obj.GetComponent<IDialogContentsSetter>();
            // The prefab must carry a component implementing IDialogContentsSetter; its contents
            // are set before it becomes the top of the stack.
            setter.SetContents(element);
            dialogStack.Push(setter);
            // cancelButtonを有効化
            backButton.gameObject.SetActive(true);
            // SE
            SEPlayer.Instance.PlayOneShot("se009");
        }

        /// <summary>
        /// Dialogのボタンを押されたときのコールバック
        /// </summary>
        public void OnClicked(IDialogContentsSetter setter) {
            // A click from a dialog that is not on top is ignored, so a buried dialog cannot close
            // the ones above it.
            if (IsActiveDialog(setter)) {
                // スタックからPop
                var poppedSetter = dialogStack.Pop();
                // 生きているDialogだったら破棄
                poppedSetter.DestroyDialog();
                // 有効なDialogがない状態だったらcancelButtonを無効化
                if (dialogStack.Count <= 0) {
                    backButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Contentの入ったダイアログが有効かを返す。
        /// if文で多くなりそうなので、条件をDialog内で固める
        /// </summary>
        public bool IsActiveDialog(IDialogContentsSetter setter) {
            if (dialogStack.Count <= 0) {
                return false;
            }
            // This is a reference comparison against the current top, so it matches only that
            // exact setter instance.
            return (setter == dialogStack.Peek());
        }

        /// <summary>
        /// Dialogはpublicな関数で閉じないかもしれないので
        /// DialogManager自身が持っているダイアログを全て閉じる機能も用意
        /// </summary>
        public void DestroyAllDialog() {
            while (dialogStack.Count > 0) {
                // スタックからPop
                var popped = dialogStack.Pop();
                // 生きているDialogだったら破棄
                popped.DestroyDialog();
            }
            // The loop has already emptied the stack, so the back button is hidden as well.
            dialogStack.Clear();
            backButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The Where filters ignore back-button clicks when the stack is empty or when the top
        /// dialog refuses cancel; unlike OnClicked, this path reports a result through the dialog's
        /// callback.
        /// </summary>
        private void Start() {
            // cancelButtonが押された場合
            backButton
                .OnClickAsObservable()
                .Where(_ => (dialogStack.Count > 0))
                .Where(_ => dialogStack.Peek().IsAcceptCancel())
                .Subscribe(_ => {
                    var contentsSetter = dialogStack.Pop();
                    // The callback runs before DestroyDialog, so the dialog still exists while the
                    // callback executes.
                    contentsSetter.GetElement().callback(DialogElement.Result.Cancel);
                    contentsSetter.DestroyDialog();
                    if (dialogStack.Count <= 0) {
                        backButton.gameObject.SetActive(false);
                    }
                    // The sound plays only when a dialog has actually been closed by the back
                    // button.
                    SEPlayer.Instance.PlayOneShot("se002");
                }).AddTo(this);
        }
    }
}
