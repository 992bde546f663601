// Part of the Unity engine stand-in: WWW and WWWForm doing real HTTP with HttpClient (isDone turns true on the frame after the answer arrives).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		// application/x-www-form-urlencoded, as Unity sends a form without files
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
		}
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable, IPendingRequest
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		private readonly Task<HttpResponseMessage> request;
		private readonly Task<byte[]> body;
		private readonly int cacheVersion = -1;
		private bool done;
		private byte[] bytesValue = new byte[0];
		private string errorValue;
		private Dictionary<string, string> headersValue = new Dictionary<string, string>();
		private Texture2D textureValue;
		private AssetBundle bundleValue;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			body = Start(url, postData, headers, out request);
			EngineLoop.AddRequest(this);
		}

		private static Task<byte[]> Start(string url, byte[] postData, Dictionary<string, string> headers, out Task<HttpResponseMessage> request)
		{
			request = null;
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) message.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && message.Content != null)
							message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						else
							message.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				request = client.SendAsync(message);
				return request.ContinueWith(t => t.Result.Content.ReadAsByteArrayAsync()).Unwrap();
			}
			catch (Exception e)
			{
				return Task.FromException<byte[]>(e);
			}
		}

		// a cached url/version is read from the cache: no request, done on the next frame
		private WWW(string url, int version)
		{
			this.url = url;
			cacheVersion = version;
			body = Caching.IsVersionCached(url, version) ? Task.FromResult(new byte[0]) : Start(url, null, null, out request);
			EngineLoop.AddRequest(this);
		}

		// downloads the bundle; its assets are blank placeholders
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }
		/// <summary>
		/// The crc argument is ignored in this stub, whereas Unity checks the downloaded bundle
		/// against it and fails the load on a mismatch.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version); }

		Task IPendingRequest.Pending { get { return body; } }

		void IPendingRequest.Complete()
		{
			if (body.IsCompletedSuccessfully && request == null)
				bytesValue = body.Result;
			else if (body.IsCompletedSuccessfully)
			{
				HttpResponseMessage r = request.Result;
				bytesValue = body.Result;
				foreach (KeyValuePair<string, IEnumerable<string>> h in r.Headers.Concat(r.Content.Headers)) headersValue[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				headersValue["STATUS"] = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
				if (!r.IsSuccessStatusCode) errorValue = (int)r.StatusCode + " " + r.ReasonPhrase;
				else if (cacheVersion >= 0) Caching.Add(url, cacheVersion, bytesValue.Length);
			}
			else
			{
				Exception e = body.Exception != null ? body.Exception.GetBaseException() : new TimeoutException("no answer");
				errorValue = e.Message;
			}
			done = true;
		}

		public override bool keepWaiting { get { return !done; } }
		public bool isDone { get { return done; } }
		/// <summary>
		/// This stub only ever reports 0 until the request is done and 1 after it; Unity reports
		/// the fraction received so far.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public string url { get; private set; }
		public string error { get { return errorValue; } }
		public byte[] bytes { get { return bytesValue; } }
		public int bytesDownloaded { get { return bytesValue.Length; } }
		public string text { get { return done ? Encoding.UTF8.GetString(bytesValue) : string.Empty; } }
		public Dictionary<string, string> responseHeaders { get { return headersValue; } }

		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(8, 8);
					if (done) textureValue.LoadImage(bytesValue);
				}
				return textureValue;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundleValue == null && done && errorValue == null) bundleValue = new AssetBundle { name = url };
				return bundleValue;
			}
		}

		/// <summary>
		/// Dispose does nothing in this stub, whereas Unity's Dispose aborts a download that is
		/// still running and releases the request.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? string.Empty).Replace("+", " ")); }
	}
}
