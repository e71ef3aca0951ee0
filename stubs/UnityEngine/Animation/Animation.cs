// Stands in for Unity's legacy Animation component: it only keeps whether its clip is playing.
namespace UnityEngine
{
	public partial class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public bool Play() { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
		public void Rewind() { }
		public void Sample() { }
	}
}
