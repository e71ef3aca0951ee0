// Stands in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh and TextMesh: they hold their values only.
namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public bool enabled = true;
		Material materialField;
		public Material sharedMaterial;

		// reading material gives this renderer its own copy of the shared material, as Unity does
		public Material material
		{
			get
			{
				if (materialField == null)
				{
					materialField = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = materialField;
				}
				return materialField;
			}
			set { materialField = value; sharedMaterial = value; }
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds;
	}

	public partial class Mesh : Object
	{
		public Bounds bounds;
	}

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Gives the shared mesh itself, where Unity duplicates it for this filter.
		/// </summary>
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public partial class TextMesh : Component
	{
		public string text;
	}
}
