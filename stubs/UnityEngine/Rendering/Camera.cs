// Stands in for Unity's Camera: conversions between world, viewport and screen from its transform, size or field of view, and Screen size.
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }

		float aspect { get { return Screen.width * rect.width / Mathf.Max(1f, Screen.height * rect.height); } }

		// Half the view's height at distance z in front of the camera.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(v.z);
			if (Mathf.Abs(h) < 1e-6f) h = 1e-6f;
			return new Vector3(0.5f + v.x / (2f * h * aspect), 0.5f + v.y / (2f * h), v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var v = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3((rect.x + position.x * rect.width) * Screen.width, (rect.y + position.y * rect.height) * Screen.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x / Screen.width - rect.x) / rect.width, (position.y / Screen.height - rect.y) / rect.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
	}
}
