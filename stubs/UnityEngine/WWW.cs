// Stands in for UnityEngine.WWW and WWWForm: real HTTP (System.Net.Http) in the background, GET or a form POST
// (application/x-www-form-urlencoded); the result lands at the start of a later frame (yield it until isDone).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using StandIn;

namespace UnityEngine
{
	/// <summary>
	/// AddField only appends, so a repeated name is sent once per call, in the order the fields
	/// were added.
	/// </summary>
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		byte[] data = new byte[0];
		string failure;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		bool done;
		Texture2D tex;
		AssetBundle bundle;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) { Fetch(url, form); }

		/// <summary>
		/// The version is ignored and nothing is cached in this stub, so every call downloads
		/// afresh, unlike Unity, which keeps the bundle in its cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		public bool isDone { get { return done; } }
		// null on success; the status ("404 Not Found") or the failure otherwise.
		public string error { get { return failure; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		// Header names in upper case, plus "STATUS".
		public Dictionary<string, string> responseHeaders { get { return headers; } }
		/// <summary>
		/// The texture is built once and then reused here, unlike Unity, where each read of texture
		/// makes a new Texture2D.
		/// </summary>
		public Texture2D texture { get { return tex ?? (tex = new Texture2D(data)); } }
		public AssetBundle assetBundle { get { return done && failure == null ? bundle ?? (bundle = new AssetBundle(data)) : null; } }

		public void Dispose() { cancel.Cancel(); }

		async void Fetch(string url, WWWForm form)
		{
			byte[] body = new byte[0];
			string err = null;
			Dictionary<string, string> h = new Dictionary<string, string>();
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null)
					request.Content = new FormUrlEncodedContent(form.fields);
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> p in response.Headers)
						h[p.Key.ToUpperInvariant()] = string.Join(", ", p.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> p in response.Content.Headers)
						h[p.Key.ToUpperInvariant()] = string.Join(", ", p.Value);
					if (!response.IsSuccessStatusCode)
						err = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			Engine.Post(() =>
			{
				data = body;
				failure = err;
				headers = h;
				done = true;
			});
		}
	}
}
