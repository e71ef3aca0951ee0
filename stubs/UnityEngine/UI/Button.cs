// Stands in for Unity's UI Button, Toggle and ToggleGroup: clicks and submits fire their UnityEvents.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public partial class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData) { Press(); }

		public void OnSubmit(BaseEventData eventData) { Press(); }

		void Press()
		{
			if (enabled && gameObject.activeInHierarchy && IsInteractable()) onClick.Invoke();
		}
	}

	public partial class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public partial class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		[SerializeField] bool m_IsOn;

		// Setting a new value fires onValueChanged; turning one on turns the rest of its group off.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				// This stub refuses every switch-off in such a group and never checks that the
				// group is enabled; Unity refuses only when no other toggle of the group is on.
				if (!value && group != null && !group.allowSwitchOff && gameObject.activeInHierarchy) return;
				m_IsOn = value;
				if (value && group != null) group.TurnOthersOff(this);
				onValueChanged.Invoke(value);
			}
		}

		internal void TurnOff()
		{
			if (!m_IsOn) return;
			m_IsOn = false;
			onValueChanged.Invoke(false);
		}

		public void OnPointerClick(PointerEventData eventData) { Press(); }

		public void OnSubmit(BaseEventData eventData) { Press(); }

		void Press()
		{
			if (enabled && gameObject.activeInHierarchy && IsInteractable()) isOn = !isOn;
		}
	}

	public partial class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;

		internal void TurnOthersOff(Toggle on)
		{
			foreach (Toggle t in FindObjectsOfType<Toggle>())
				if (t != on && t.group == this) t.TurnOff();
		}
	}
}
