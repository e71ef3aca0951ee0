// Stands in for Unity's EventSystem: the current selection, and moves/submit from the input axes sent to it.
namespace UnityEngine.EventSystems
{
	public partial class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		public bool sendNavigationEvents = true;

		GameObject selected;
		bool moveHeld;

		static EventSystem() { Engine.Resetting += () => current = null; }

		public GameObject currentSelectedGameObject { get { return selected; } }

		public void SetSelectedGameObject(GameObject selection) { selected = selection; }

		void OnEnable() { current = this; }

		void OnDisable() { if (current == this) current = null; }

		// A move is sent once when the Horizontal/Vertical axes leave rest; Submit goes to the selection.
		void Update()
		{
			Vector2 move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			bool held = Mathf.Abs(move.x) >= 0.5f || Mathf.Abs(move.y) >= 0.5f;
			if (sendNavigationEvents && selected != null)
			{
				if (held && !moveHeld) SendMove(move);
				if (Input.GetButtonDown("Submit"))
					EventDelivery.Execute<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(this)));
			}
			moveHeld = held;
		}

		void SendMove(Vector2 move)
		{
			AxisEventData data = new AxisEventData(this);
			if (Mathf.Abs(move.x) > Mathf.Abs(move.y)) data.moveDir = move.x > 0 ? MoveDirection.Right : MoveDirection.Left;
			else data.moveDir = move.y > 0 ? MoveDirection.Up : MoveDirection.Down;
			EventDelivery.Execute<IMoveHandler>(selected, h => h.OnMove(data));
		}
	}
}
