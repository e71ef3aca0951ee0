// Stands in for UnityEngine.UI.Toggle: holds isOn.
namespace UnityEngine.UI
{
	public partial class Toggle : MonoBehaviour
	{
		public bool isOn;
	}
}
