// Stands in for Unity's shaders, material properties, text meshes, Texture2D and Sprite.Create: state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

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
