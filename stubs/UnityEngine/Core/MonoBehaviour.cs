// Stands in for UnityEngine.MonoBehaviour: a script component with messages and coroutines.
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Messages.Call(this, methodName, value, out bool found);
			if (!found) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			return Coroutines.Start(this, result as IEnumerator, methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
	}
}
