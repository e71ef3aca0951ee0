// Stands in for Unity's legacy Animation component: its calls are accepted and do nothing.
namespace UnityEngine
{
	public partial class Animation : Behaviour
	{
		public bool Play() { return true; }
		public void Stop() { }
		public void Rewind() { }
		public void Sample() { }
	}
}
