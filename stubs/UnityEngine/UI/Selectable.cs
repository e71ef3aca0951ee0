// Stands in for Unity's UI Selectable with its Navigation: interactable state, selection and moves between Selectables.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public partial struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode;
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;
	}

	[Serializable]
	public partial class AnimationTriggers
	{
		public string highlightedTrigger = "Highlighted";
	}

	public partial class Selectable : MonoBehaviour, IMoveHandler
	{
		public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
		public bool interactable = true;
		public AnimationTriggers animationTriggers = new AnimationTriggers();

		// interactable, and no enabled CanvasGroup above says otherwise.
		public bool IsInteractable() { return interactable && !CanvasGroup.AnyAbove(transform, g => !g.interactable); }

		public void Select()
		{
			// Unlike Unity, this stub does not skip the call while the EventSystem is already
			// changing its selection.
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public void OnMove(AxisEventData eventData)
		{
			Selectable next = null;
			switch (eventData.moveDir)
			{
				case MoveDirection.Up: next = Find(navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); break;
				case MoveDirection.Down: next = Find(navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); break;
				case MoveDirection.Left: next = Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); break;
				case MoveDirection.Right: next = Find(navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); break;
			}
			if (next != null && next.gameObject.activeInHierarchy) next.Select();
		}

		// Explicit: the set neighbour. Automatic along that axis: the nearest interactable Selectable in that direction.
		Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
		{
			if (navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			if ((navigation.mode & axis) == 0) return null;
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable s in FindObjectsOfType<Selectable>())
			{
				if (s == this || !s.enabled || !s.gameObject.activeInHierarchy || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				// This stub measures from pivot to pivot, whereas Unity measures from this
				// rectangle's edge in the move direction to the other rectangle's centre.
				Vector3 v = s.transform.position - transform.position;
				float along = Vector3.Dot(dir, v);
				if (along <= 0f) continue;
				float score = along / v.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = s; }
			}
			return best;
		}
	}
}
