// Stands in for Unity's ParticleSystem: playing state only, no particles.
namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}
}
