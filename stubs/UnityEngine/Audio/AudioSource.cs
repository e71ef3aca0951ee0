// Stands in for Unity's AudioSource and AudioClip: state only, no sound.
namespace UnityEngine
{
	public partial class AudioClip : Object { }

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
