// Stands in for the Facebook SDK (Facebook.Unity): sign-in is not rebuilt; the SDK never initialises and nobody is ever signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public enum HttpMethod { GET }

	public interface ILoginResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult
	{
		string Error { get; }
		Texture2D Texture { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	class FailedResult : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get { return false; } }
		public Texture2D Texture { get { return null; } }
		public IDictionary<string, object> ResultDictionary { get { return null; } }
	}

	public static class FB
	{
		public static bool IsInitialized { get { return false; } }

		public static bool IsLoggedIn { get { return false; } }

		// The SDK is not available: the callback runs with IsInitialized still false.
		public static void Init(Action onInitComplete)
		{
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		/// <summary>
		/// Calls back at once with an error result and Cancelled false, where the SDK would open
		/// its sign-in dialog.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			if (callback != null)
				callback(new FailedResult { Error = "Facebook sign-in is not available" });
		}

		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
		{
			if (callback != null)
				callback(new FailedResult { Error = "Not signed in to Facebook" });
		}

		/// <summary>
		/// Only logs here; the SDK would open a share dialog.
		/// </summary>
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL)
		{
			Debug.Log("Facebook share is not available");
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, Action<object> callback)
		{
			Debug.Log("Facebook app request is not available");
		}
	}
}
