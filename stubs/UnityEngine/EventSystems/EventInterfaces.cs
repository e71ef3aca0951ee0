// Stands in for Unity's EventSystems handler interfaces and their delivery to a GameObject's components.
using System;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	// Sends an event to the enabled components of an object that implement the handler interface.
	internal static class EventDelivery
	{
		internal static bool Execute<T>(GameObject go, Action<T> call) where T : class
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is T handler && !(c is Behaviour b && !b.enabled))
				{
					call(handler);
					any = true;
				}
			}
			return any;
		}

		// The first object from go up to the root that handles T receives it; returns that object.
		internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
		{
			for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, call)) return t.gameObject;
			return null;
		}
	}
}
