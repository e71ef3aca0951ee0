// Stands in for Unity's shaders, material properties, text meshes, Texture2D and Sprite.Create: state only, nothing is drawn.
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

		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
	}

	public partial class TextMesh : Component
	{
		public string text;
	}

	public partial class Texture2D : Texture { }

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}
}
