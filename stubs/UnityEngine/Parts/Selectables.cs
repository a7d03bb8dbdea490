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
		public bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public ToggleGroup group
		{
			set { Leave(); m_Group = value; Join(); }
		}

		// In a group, the only toggle on stays on.
		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				bool grouped = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
				if (!value && grouped && !m_Group.AnyOtherOn(this)) return;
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
		internal readonly List<Toggle> toggles = new List<Toggle>();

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

		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		// Clamped to the range 0..1.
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

	// Nothing moves a scrollbar, a scroll view or an input field here: they keep their first value.
	public class Scrollbar : Selectable
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float value { get; }
	}

	public class ScrollRect : EventSystems.UIBehaviour
	{
		public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
	}

	public class InputField : Selectable
	{
		public UnityEvent<string> onValueChanged = new UnityEvent<string>(), onEndEdit = new UnityEvent<string>();
		public string text { get; } = "";
	}
}
