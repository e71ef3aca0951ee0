// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass: the Java side is a device, not rebuilt; it answers as a phone.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AndroidJavaObject
	{
		protected readonly string className;

		// fixed answers of the device: a phone, not a TV
		static readonly Dictionary<string, object> answers = new Dictionary<string, object>
		{
			{ "UI_MODE_TYPE_TELEVISION", 4 },
			{ "getCurrentModeType", 1 },
		};

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		static T Answer<T>(string name)
		{
			if (answers.TryGetValue(name, out object v) && v is T t) return t;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
		public void Call(string methodName, params object[] args) { }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
