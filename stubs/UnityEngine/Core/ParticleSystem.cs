// Stands in for UnityEngine.ParticleSystem: holds its values only.
namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}
}
