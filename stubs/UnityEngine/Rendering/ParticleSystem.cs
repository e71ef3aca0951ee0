// Stands in for Unity's ParticleSystem: start colour and playing state only, no particles.
namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}
}
