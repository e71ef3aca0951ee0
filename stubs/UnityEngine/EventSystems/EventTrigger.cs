// Stands in for Unity's EventTrigger: sends pointer down and up to the calls the scene set for them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Only pointer down and up here; Unity's EventTrigger handles many more event types.
	/// </summary>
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

		public void OnPointerDown(PointerEventData eventData) { Send(EventTriggerType.PointerDown, eventData); }

		public void OnPointerUp(PointerEventData eventData) { Send(EventTriggerType.PointerUp, eventData); }

		void Send(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == id) e.callback.Invoke(data);
		}
	}
}
