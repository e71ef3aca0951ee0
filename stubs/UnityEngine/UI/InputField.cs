// Stands in for Unity's UI InputField and Dropdown: the text typed and its end-of-edit event, the options and the chosen value.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public partial class InputField : Selectable
	{
		[Serializable]
		public partial class SubmitEvent : UnityEvent<string> { }

		/// <summary>
		/// A plain field here; Unity's text setter also fires onValueChanged.
		/// </summary>
		public string text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();
	}

	public partial class Dropdown : Selectable
	{
		[Serializable]
		public partial class OptionData
		{
			public string text;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public partial class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		[SerializeField] int m_Value;

		// Setting a new value fires onValueChanged.
		public int value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}

		public void ClearOptions() { options.Clear(); m_Value = 0; }

		public void AddOptions(List<OptionData> newOptions) { options.AddRange(newOptions); }
	}
}
