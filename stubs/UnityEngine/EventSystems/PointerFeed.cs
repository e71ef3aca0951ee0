// The stand-in's own pointer input for the host and tests (no Unity counterpart): clicks and drags on UI objects.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public static class PointerFeed
	{
		// Pointer down, up and click on target, if a pointer could reach it; returns whether a handler got them.
		public static bool Click(GameObject target)
		{
			return Press(target) | Release(target);
		}

		// Pointer down on target (a finger held on it), if a pointer could reach it; returns whether a handler got it.
		public static bool Press(GameObject target)
		{
			return Pressable(target) && EventDelivery.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(Data(target))) != null;
		}

		// Pointer up and click on target (the finger lifted); returns whether a handler got them.
		public static bool Release(GameObject target)
		{
			if (!Pressable(target)) return false;
			bool up = Up(target);
			bool click = EventDelivery.ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(Data(target))) != null;
			return up || click;
		}

		// A pointer lifted from target without a click (a held button let go); returns whether a handler got it.
		public static bool Up(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) return false;
			return EventDelivery.ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(Data(target))) != null;
		}

		static PointerEventData Data(GameObject target)
		{
			return new PointerEventData(EventSystem.current) { position = ScreenPosition(target) };
		}

		// Begin drag on from's drag handler, one drag to to's position, drop on to, end drag; returns whether the drop was taken.
		public static bool Drag(GameObject from, GameObject to)
		{
			if (!Reachable(from)) return false;
			GameObject dragged = null;
			for (Transform t = from.transform; t != null && dragged == null; t = t.parent)
				foreach (Component c in t.GetComponents<Component>())
					if (c is IDragHandler) { dragged = t.gameObject; break; }
			if (dragged == null) return false;
			PointerEventData data = Data(from);
			EventDelivery.Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
			if (to != null) data.position = ScreenPosition(to);
			EventDelivery.Execute<IDragHandler>(dragged, h => h.OnDrag(data));
			bool dropped = Reachable(to) && EventDelivery.ExecuteHierarchy<IDropHandler>(to, h => h.OnDrop(data)) != null;
			EventDelivery.Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
			return dropped;
		}

		// Active, under a canvas whose object has an enabled GraphicRaycaster, no CanvasGroup above blocks raycasts, and
		// no graphic drawn over it takes the pointer first.
		public static bool Reachable(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			Canvas canvas = go.GetComponentInParent<Canvas>();
			GraphicRaycaster raycaster = canvas == null ? null : canvas.GetComponent<GraphicRaycaster>();
			return raycaster != null && raycaster.enabled && !CanvasGroup.AnyAbove(go.transform, g => !g.blocksRaycasts) && !Covered(go.transform, canvas);
		}

		// Whether a graphic drawn after t (later in the canvas, outside t's own children) that raycasts reach spans the
		// whole canvas, as an overlay's background does. The scenes lay nothing else out, so only such a graphic is known
		// to lie over t.
		static bool Covered(Transform t, Canvas canvas)
		{
			bool after = false;
			foreach (Transform o in canvas.GetComponentsInChildren<Transform>())
			{
				if (o == t) after = true;
				else if (after && !Within(o, t) && o.GetComponent<Graphic>() != null && Spans(o as RectTransform, (RectTransform)canvas.transform)
					&& !CanvasGroup.AnyAbove(o, g => !g.blocksRaycasts))
					return true;
			}
			return false;
		}

		static bool Within(Transform o, Transform t)
		{
			for (; o != null; o = o.parent)
				if (o == t) return true;
			return false;
		}

		static bool Spans(RectTransform r, RectTransform canvas)
		{
			if (r == null) return false;
			Rect a = r.rect, c = canvas.rect;
			Vector3 min = canvas.InverseTransformPoint(r.TransformPoint(new Vector3(a.xMin, a.yMin, 0f)));
			Vector3 max = canvas.InverseTransformPoint(r.TransformPoint(new Vector3(a.xMax, a.yMax, 0f)));
			return min.x <= c.xMin + 1f && min.y <= c.yMin + 1f && max.x >= c.xMax - 1f && max.y >= c.yMax - 1f;
		}

		// Reachable, and not a Selectable that is switched off.
		static bool Pressable(GameObject go)
		{
			if (!Reachable(go)) return false;
			Selectable selectable = go.GetComponent<Selectable>();
			return selectable == null || selectable.IsInteractable();
		}

		static Vector2 ScreenPosition(GameObject go)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			return RectTransformUtility.WorldToScreenPoint(canvas == null ? null : canvas.worldCamera, go.transform.position);
		}
	}
}
