// Stands in for UnityEngine.Light: holds its values only.
namespace UnityEngine
{
	public partial class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
