// Stands in for UnityEngine.CanvasGroup: holds alpha.
namespace UnityEngine
{
	public partial class CanvasGroup : Component
	{
		public float alpha = 1f;
	}
}
