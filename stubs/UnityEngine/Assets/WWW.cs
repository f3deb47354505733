// Stand-in for UnityEngine's WWW: a real HTTP GET/POST (System.Net.Http) on a background task; `file://` reads a local file.
// A request takes a fixed 0.2 s of game time, as over a real network: a coroutine that yields it waits for the
// request when that time is up, so a run takes the same frames whatever the network's speed.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task fetch;
		volatile bool done;
		long received, expected;
		byte[] data;
		Texture2D tex;

		readonly string url;
		public string error { get; private set; }
		const float Latency = 0.2f;
		readonly float due = Time.time + Latency;
		public bool isDone { get { return done && Time.time >= due; } }
		public float progress { get { return done ? 1f : expected > 0 ? (float)Interlocked.Read(ref received) / expected : 0f; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public override bool keepWaiting { get { fetch.Wait(); return Time.time < due; } }

		public Texture2D texture
		{
			get
			{
				// Unity allocates a new Texture2D on each read of texture, while this stub builds
				// one on the first read after data arrives and returns that same object
				// afterwards.
				if (tex == null && data != null)
				{
					tex = new Texture2D(2, 2);
					tex.LoadImage(data);
				}
				return tex;
			}
		}

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			fetch = Task.Run(() => Fetch(postData, headers));
		}

		async Task Fetch(byte[] postData, Hashtable headers)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
					data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
				else
					using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
					{
						if (postData != null)
							request.Content = new ByteArrayContent(postData);
						foreach (DictionaryEntry h in headers ?? new Hashtable())
						{
							string name = h.Key.ToString(), value = h.Value.ToString();
							if (!name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) && !request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation(name, value);
						}
						using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
						{
							expected = response.Content.Headers.ContentLength ?? 0;
							MemoryStream buffer = new MemoryStream();
							using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
							{
								byte[] chunk = new byte[16384];
								int n;
								while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
								{
									buffer.Write(chunk, 0, n);
									Interlocked.Add(ref received, n);
								}
							}
							data = buffer.ToArray();
							if (!response.IsSuccessStatusCode)
								error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
