// Stand-in for Unity's UI controls (UnityEngine.UI Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar,
// ScrollRect, InputField): no input of their own; the host sets values or invokes onClick, and the setters raise
// the events as Unity's do (only on a change).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : EventSystems.UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Image m_Image;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Image image { get => m_Image; set => m_Image = value; }
		public virtual bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get => m_Group;
			set { Leave(); m_Group = value; Join(); }
		}

		// In a group that allows no switch-off, the only toggle on stays on.
		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				bool grouped = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
				if (!value && grouped && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
				m_IsOn = value;
				if (m_IsOn && grouped) m_Group.TurnOthersOff(this);
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void OnEnable() => Join();
		void OnDisable() => Leave();

		void Join()
		{
			if (m_Group == null || !IsActive()) return;
			m_Group.toggles.Add(this);
			if (m_IsOn) m_Group.TurnOthersOff(this);
		}

		void Leave()
		{
			if (m_Group != null) m_Group.toggles.Remove(this);
		}
	}

	public class ToggleGroup : EventSystems.UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

		internal bool AnyOtherOn(Toggle toggle) => toggles.Exists(t => t != toggle && t.isOn);

		internal void TurnOthersOff(Toggle toggle)
		{
			foreach (var t in toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { get => m_MinValue; set => m_MinValue = value; }
		public float maxValue { get => m_MaxValue; set => m_MaxValue = value; }

		public float value
		{
			get => m_Value;
			set
			{
				value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		public ScrollEvent onValueChanged = new ScrollEvent();

		public float value
		{
			get => m_Value;
			set
			{
				value = Mathf.Clamp01(value);
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : EventSystems.UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public string text
		{
			get => m_Text;
			set
			{
				value ??= "";
				if (m_Text == value) return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
