// Stands in for Unity's RectTransformUtility: screen/rect conversions through a camera (none = screen-space overlay).
namespace UnityEngine
{
	public static partial class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 p = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(p.x, p.y);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world;
			if (cam == null) world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			else
			{
				float depth = Vector3.Dot(rect.position - cam.transform.position, cam.transform.forward);
				world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
			}
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			// Always true in this stub, whereas Unity returns false when the screen ray misses the
			// rectangle's plane.
			return true;
		}
	}
}
