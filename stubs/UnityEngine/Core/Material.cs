// Stands in for UnityEngine.Shader, Material, Texture, Texture2D and Sprite: blank placeholders that hold their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		public static int globalMaximumLOD = int.MaxValue;

		// One placeholder shader per name, as assets are.
		public static Shader Find(string name)
		{
			Shader s;
			if (!byName.TryGetValue(name, out s)) byName[name] = s = new Shader { name = name };
			return s;
		}
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material() { }
		/// <summary>
		/// Only the name, colour and texture offset are copied here, while Unity's copy also takes
		/// the shader and every property set on the source.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}

		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
	}

	public partial class Texture : Object
	{
		public int width, height;
	}

	public partial class Texture2D : Texture { }

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}
}
