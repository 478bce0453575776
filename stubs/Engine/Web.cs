// Stand-in of Unity's WWW and WWWForm over HttpClient (which honours http_proxy; the runner's
// Engine.Proxy overrides it). Not the real engine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public class WWW
	{
		static HttpClient client;
		static IWebProxy clientProxy;
		readonly Task task;

		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }
		public bool isDone => task.IsCompleted;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			if (client == null || clientProxy != Engine.Proxy)
			{
				clientProxy = Engine.Proxy;
				var handler = new HttpClientHandler();
				if (clientProxy != null) handler.Proxy = clientProxy;
				// Each request here gives up after 15 seconds, and the timeout's exception message
				// becomes error; Unity's WWW sets no timeout of its own.
				client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(15) };
			}
			Interlocked.Increment(ref Engine.pendingRequests);
			task = Fetch(client, url, form).ContinueWith(_ => Interlocked.Decrement(ref Engine.pendingRequests));
		}

		async Task Fetch(HttpClient http, string url, WWWForm form)
		{
			try
			{
				using HttpResponseMessage response = form == null ? await http.GetAsync(url)
					: await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
				string body = await response.Content.ReadAsStringAsync();
				if (response.IsSuccessStatusCode) text = body;
				else error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
