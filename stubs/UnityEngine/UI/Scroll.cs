// Stands in for Unity's UI Scrollbar, which holds its value.
namespace UnityEngine.UI
{
	public partial class Scrollbar : Selectable
	{
		public float value;
	}
}
