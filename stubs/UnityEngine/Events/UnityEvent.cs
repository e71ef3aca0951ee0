// Stands in for Unity's UnityEvents (UnityEngine.Events): runtime listeners plus persistent calls set by a scene. An
// exception thrown by a listener is logged, as Unity does, and the other listeners and the game go on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// One call stored by the scene: a method of target by name, with an optional fixed argument.
	[Serializable]
	public partial class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;

		internal void Invoke(object dynamicArgument, bool hasDynamic)
		{
			if (target == null || string.IsNullOrEmpty(methodName)) return;
			object arg = argument ?? (hasDynamic ? dynamicArgument : null);
			MethodInfo m = Messages.Pick(target.GetType(), methodName, arg);
			if (m == null) { Debug.LogError("UnityEvent: no method " + methodName + " on " + target); return; }
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Engine.Report(e.InnerException ?? e); }
		}
	}

	[Serializable]
	public abstract partial class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		// Scene builders' API: wires target.method (by name, any access level) as the scene file would.
		public void AddPersistent(Object target, string method, object argument = null)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = argument });
		}

		protected void InvokePersistent(object arg, bool hasArg)
		{
			foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(arg, hasArg);
		}
	}

	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners;

		public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }

		public void Invoke()
		{
			InvokePersistent(null, false);
			if (listeners != null)
				foreach (UnityAction a in listeners.ToArray())
					try { a(); }
					catch (Exception e) { Engine.Report(e); }
		}
	}

	[Serializable]
	public abstract partial class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) { InvokePersistent(arg0, true); }
	}
}
