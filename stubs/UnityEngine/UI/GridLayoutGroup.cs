// Stands in for UnityEngine.UI.GridLayoutGroup: holds its constraint count.
namespace UnityEngine.UI
{
	public partial class GridLayoutGroup : MonoBehaviour
	{
		public int constraintCount = 2;
	}
}
