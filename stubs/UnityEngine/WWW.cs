// Stands in for UnityEngine.WWW: a real HTTP GET, made in the background; a coroutine that yields it waits
// until isDone, and a frame in which it waits lets the request answer first, for up to 5 s from its start
// (game time can't pass a request that hasn't answered). error is null on success, else the failure (no answer, or an HTTP error status).
// Every request goes through the proxy named by http_proxy (or HTTP_PROXY), which must be on this machine;
// unset, or naming another machine, it goes to 127.0.0.1:9, where nothing answers ("not connected").
// So no request ever leaves this machine by itself.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		readonly Task<string> request;
		readonly DateTime deadline = DateTime.UtcNow.AddSeconds(5);

		public WWW(string url)
		{
			request = Fetch(url);
		}

		public bool isDone { get { return request.IsCompleted; } }

		internal bool Answered()
		{
			TimeSpan left = deadline - DateTime.UtcNow;
			if (left > TimeSpan.Zero) request.Wait(left);
			return request.IsCompleted;
		}

		public string error { get { return request.IsCompleted ? request.Result : null; } }

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		static async Task<string> Fetch(string url)
		{
			string setting = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
			Uri proxy;
			if (!Uri.TryCreate(setting.Contains("://") ? setting : "http://" + setting, UriKind.Absolute, out proxy) || !proxy.IsLoopback)
				proxy = new Uri("http://127.0.0.1:9");
			try
			{
				using (HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true }))
				using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
					return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}
	}
}
