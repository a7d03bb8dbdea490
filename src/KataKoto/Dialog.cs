/*
 * Holds the data handed to a dialog, namely header, body text and a callback given OK or Cancel,
 * plus a button marked with the result it reports.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using TMPro;

namespace TelvaBex.KataKoto
{
    public class DialogElement
    {
        public enum Result
        {
            OK,
            Cancel
        }

        public string header = string.Empty;
        public string contents = string.Empty;
        /// <summary>
        /// Defaults to a no-op, so it can be invoked without a null check.
        /// </summary>
        public System.Action<Result> callback = (a) => { };
    }

    [RequireComponent(typeof(Button))]
    public class DialogButton : BaseView
    {
        public DialogElement.Result result;
    }
}
