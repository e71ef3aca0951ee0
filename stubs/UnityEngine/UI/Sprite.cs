// Stands in for Unity's Sprite creation and Texture2D: blank placeholders holding their rect and texture.
namespace UnityEngine
{
	public partial class Sprite
	{
		public Rect rect;
		public Texture2D texture;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public partial class Texture2D : Texture { }
}
