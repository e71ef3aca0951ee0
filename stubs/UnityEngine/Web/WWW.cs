// Stands in for Unity's WWW: real HTTP through HttpClient, with hosts mapped by WWW.HostMap; unmapped .example hosts are offline.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		// Host/test API: a URL host -> the "host:port" that answers for it, e.g. "game-server.example" -> "127.0.0.1:5055"
		// (a local stand-in, reached over plain http whatever the URL's scheme).
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string text { get; private set; } = "";
		/// <summary>
		/// Never waits, since the constructor has finished the request; Unity's WWW keeps waiting
		/// until isDone.
		/// </summary>
		public override bool keepWaiting { get { return false; } }

		public WWW(string url) : this(url, null) { }

		// The request completes here (the frame waits for it), so runs stay deterministic. A request that cannot be sent leaves text empty.
		public WWW(string url, WWWForm form)
		{
			var uri = new Uri(url);
			string authority;
			if (HostMap.TryGetValue(uri.Host, out authority))
				uri = new Uri("http://" + authority + uri.PathAndQuery);
			else if (uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return;
			try
			{
				HttpResponseMessage response = form == null
					? client.GetAsync(uri).GetAwaiter().GetResult()
					: client.PostAsync(uri, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) { }
		}

		// The request has completed in the constructor: nothing is held to release.
		public void Dispose() { }
	}

	public partial class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}
}

namespace UnityEngine.Networking
{
	// DatabaseHandler names this namespace; nothing of it is used.
	internal static class NetworkingNamespace { }
}
