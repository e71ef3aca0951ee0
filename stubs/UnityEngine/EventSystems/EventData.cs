// Stands in for Unity's EventSystems event data: BaseEventData, PointerEventData, AxisEventData and MoveDirection.
namespace UnityEngine.EventSystems
{
	public enum MoveDirection { Left, Up, Right, Down }

	public partial class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public partial class PointerEventData : BaseEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public partial class AxisEventData : BaseEventData
	{
		public MoveDirection moveDir;

		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}
