// Stands in for Unity's messaging: methods found by name at any access level, walking base types.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// the methods of that name with at most one parameter, most derived first
		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
			found = list.ToArray();
			cache[(type, name)] = found;
			return found;
		}

		// the method of that name to call with arg: with an argument a one-parameter method that takes it comes first,
		// without one a parameterless method; null if there is none
		internal static MethodInfo Pick(Type type, string method, object arg)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Find(type, method))
			{
				ParameterInfo[] ps = m.GetParameters();
				bool takes = ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));
				if ((arg != null && takes) || (arg == null && ps.Length == 0)) return m;
				if (pick == null && (takes || ps.Length == 0)) pick = m;
			}
			return pick;
		}

		// calls the method on this one component; found tells whether it has one
		internal static object Call(Component target, string method, object arg, out bool found)
		{
			MethodInfo pick = Pick(target.GetType(), method, arg);
			found = pick != null;
			if (pick == null) return null;
			try
			{
				return pick.Invoke(target, pick.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Engine.Report(e.InnerException ?? e);
				return null;
			}
		}

		internal static bool Send(Component target, string method, object arg)
		{
			if (target == null) return false;
			object result = Call(target, method, arg, out bool found);
			if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) Coroutines.Start(mb, routine, null);
			return found;
		}

		/// <summary>
		/// No receiver gives false here with no log, unlike Unity's SendMessage, which by default
		/// logs an error.
		/// </summary>
		internal static bool Send(GameObject target, string method, object arg)
		{
			if (target == null) return false;
			bool any = false;
			foreach (Component c in target.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Send(c, method, arg);
			return any;
		}
	}
}
