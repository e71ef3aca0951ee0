// Stands in for Unity Analytics: custom events are only logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static partial class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
