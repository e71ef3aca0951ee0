// Stands in for Unity's Android bridge: the game's Java activity and plug-ins on a phone (a device, not rebuilt).
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		internal readonly string javaName;

		internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

		public void Call(string methodName, params object[] args) { AndroidBridge.Call(javaName, methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return (T)AndroidBridge.Call(javaName, methodName, args); }

		// No Java reference is held here: nothing to release.
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public void CallStatic(string methodName, params object[] args) { AndroidBridge.Call(javaName, methodName, args); }

		public T GetStatic<T>(string fieldName) { return (T)AndroidBridge.GetStatic(javaName, fieldName); }
	}
}
