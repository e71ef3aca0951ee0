// Stands in for UnityEngine.Material, Texture and Sprite: blank placeholders that hold their values.
namespace UnityEngine
{
	public partial class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Texture mainTexture;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			mainTexture = source.mainTexture;
		}
	}

	public partial class Texture : Object
	{
		public int width, height;
	}

	public partial class Sprite : Object
	{
	}
}
