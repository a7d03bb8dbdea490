/*
 * Is the contract a dialog's contents implement so DialogManager can fill them, ask about
 * cancelling, read back their element and destroy them.
 */
namespace TelvaBex.KataKoto
{
    /// <summary>
    /// DialogManager が積むダイアログの中身
    /// </summary>
    public interface IDialogContentsSetter
    {
        void SetContents(DialogElement element);

        void DestroyDialog();

        /// <summary>
        /// Reports whether the dialog may be dismissed by cancelling.
        /// </summary>
        bool IsAcceptCancel();

        DialogElement GetElement();
    }
}
