// Stands in for UnityEngine.Camera: holds its values (conversions arrive with the rendering module).
namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;
		public float fieldOfView = 60f;
	}
}
