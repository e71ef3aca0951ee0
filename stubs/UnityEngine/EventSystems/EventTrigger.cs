// Stands in for Unity's EventTrigger (UnityEngine.EventSystems): passes pointer down and up on to the calls a scene set.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerDown, PointerUp }

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Send(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry entry in triggers.ToArray())
				if (entry.eventID == id) entry.callback.Invoke(data);
		}

		public void OnPointerDown(PointerEventData eventData) { Send(EventTriggerType.PointerDown, eventData); }
		public void OnPointerUp(PointerEventData eventData) { Send(EventTriggerType.PointerUp, eventData); }
	}
}
