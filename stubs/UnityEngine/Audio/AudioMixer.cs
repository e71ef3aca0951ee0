// Stands in for Unity's AudioMixer: it keeps the exposed parameters it is given.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public partial class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) { values[name] = value; return true; }

		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
