// Stands in for UnityEngine.UI.Graphic, Image and Text: they hold their values only.
namespace UnityEngine.UI
{
	public partial class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public partial class Image : Graphic
	{
		public Sprite sprite;
	}

	public partial class Text : Graphic
	{
		public string text = "";
	}
}
