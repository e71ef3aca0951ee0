// Stands in for Unity's UI graphics: Graphic, Image and Text, which hold their values only.
namespace UnityEngine.UI
{
	public abstract partial class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public partial class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;

		public void SetNativeSize()
		{
			RectTransform rt = transform as RectTransform;
			if (sprite != null && sprite.texture != null && rt != null) rt.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
		}
	}

	public partial class Text : Graphic
	{
		public string text = "";
	}
}
