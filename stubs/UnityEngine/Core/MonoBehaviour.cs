// Stands in for UnityEngine.MonoBehaviour: a script component with messages, coroutines and Invoke.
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
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
		public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
	}
}
