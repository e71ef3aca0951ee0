// Stands in for UnityEngine.Debug: logging to standard output.
using System;

namespace UnityEngine
{
	public partial class Logger
	{
		public bool logEnabled = true;
	}

	public static partial class Debug
	{
		public static Logger logger = new Logger();

		static void Write(string kind, object message)
		{
			if (!logger.logEnabled) return;
			Console.WriteLine(kind == null ? Text(message) : kind + ": " + Text(message));
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(null, message); }
		public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
	}
}
