// Stand-in for the game engine's WWW and WWWForm: real HTTP in the background, always to the
// server that the setting WWW_SERVER names (it replaces the URL's scheme and host). Without the
// setting a request fails at once, as with no connection: nothing leaves this machine. No proxy
// and no redirects, so no request goes anywhere else.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false });
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		string _error;
		byte[] _bytes = new byte[0];

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (string.IsNullOrEmpty(server))
			{
				_error = "Could not resolve host: no WWW_SERVER set";
				done = true;
				return;
			}
			string target = server.TrimEnd('/') + new Uri(url).PathAndQuery;
			HttpContent content = form == null ? null : form.Content();
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = content == null
						? await client.GetAsync(target, cancel.Token)
						: await client.PostAsync(target, content, cancel.Token);
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { _error = e.Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? _error : null; } }
		public byte[] bytes { get { return done ? _bytes : new byte[0]; } }
		public void Dispose() { cancel.Cancel(); }

		/// <summary>Query-value escaping, spaces as '+'.</summary>
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	/// <summary>Form-urlencoded, multipart once binary data is in.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<(string field, byte[] contents, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add((fieldName, contents, fileName, mimeType)); }

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var multipart = new MultipartFormDataContent();
			foreach (var f in fields) multipart.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files)
			{
				var part = new ByteArrayContent(f.contents);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mimeType);
				multipart.Add(part, f.field, f.fileName);
			}
			return multipart;
		}
	}
}
