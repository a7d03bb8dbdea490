/*
 * Exposes UniRx event streams for named child UI controls. Each method finds a control of the
 * matching type by name through GetUI, forwarding includeInactive, and returns its click,
 * value-changed or end-edit observable. Derived views subscribe to these streams and tie their
 * lifetime to the view with AddTo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TelvaBex.KataKoto
{
    // ビューの基底クラス
    public partial class BaseView : MonoBehaviour
    {
        /// <summary>
        /// Emits a Unit for every click on the named Button.
        /// </summary>
        public IObservable<Unit> OnClickButton(string name, bool includeInactive = false)
        {
            return this.GetUI<Button>(name, includeInactive).OnClickAsObservable();
        }

        public IObservable<bool> OnValueChangedToggle(string name, bool includeInactive = false)
        {
            return this.GetUI<Toggle>(name, includeInactive).OnValueChangedAsObservable();
        }

        public IObservable<float> OnValueChangedScrollbar(string name, bool includeInactive = false)
        {
            return this.GetUI<Scrollbar>(name, includeInactive).OnValueChangedAsObservable();
        }

        public IObservable<Vector2> OnValueChangedScrollRect(string name, bool includeInactive = false)
        {
            return this.GetUI<ScrollRect>(name, includeInactive).OnValueChangedAsObservable();
        }

        public IObservable<float> OnValueChangedSlider(string name, bool includeInactive = false)
        {
            return this.GetUI<Slider>(name, includeInactive).OnValueChangedAsObservable();
        }

        public IObservable<string> OnEndEditInputField(string name, bool includeInactive = false)
        {
            // Fires once with the final text when editing ends, whereas the value-changed stream
            // below fires on every edit.
            return this.GetUI<InputField>(name, includeInactive).OnEndEditAsObservable();
        }

        public IObservable<string> OnValueChangedInputField(string name, bool includeInactive = false)
        {
            return this.GetUI<InputField>(name, includeInactive).OnValueChangedAsObservable();
        }
    }
}
