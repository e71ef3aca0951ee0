// Stands in for Unity's UI canvas pieces: Canvas, CanvasGroup, CanvasScaler and GraphicRaycaster.
namespace UnityEngine
{
	public partial class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	// Gates pointer input (blocksRaycasts) and Selectables (interactable) for everything below it.
	public partial class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;

		// whether an enabled CanvasGroup on t or above it matches
		internal static bool AnyAbove(Transform t, System.Predicate<CanvasGroup> match)
		{
			for (; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
					if (g.enabled && match(g)) return true;
			return false;
		}
	}
}

namespace UnityEngine.UI
{
	public partial class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

	// Its enabled flag decides whether PointerFeed reaches the canvas it sits on.
	public partial class GraphicRaycaster : MonoBehaviour { }
}
