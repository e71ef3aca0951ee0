// Stands in for Unity's UI Scrollbar and ScrollRect, which hold their values.
namespace UnityEngine.UI
{
	public partial class Scrollbar : Selectable
	{
		public float value;
		public float size = 0.2f;
	}

	public partial class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public Vector2 normalizedPosition;
		public Vector2 velocity;

		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; } }
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; } }

		public void StopMovement() { velocity = Vector2.zero; }
	}
}
