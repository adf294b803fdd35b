// Stand-in for UnityEngine (the engine): Ping, WWW and WWWForm. Every connection goes to GAME_SERVER_URL
// through GameServerAddress (never to the address the code names); file:// URLs are read from disk.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	// "Pings" by opening a TCP connection to the game server; isDone stays false while it cannot be reached.
	public sealed class Ping
	{
		volatile bool done;

		public Ping(string address)
		{
			this.ip = address;
			Task.Run(async () => {
				try {
					Uri target = GameServerAddress.Redirect("http://" + address + "/");
					Stopwatch watch = Stopwatch.StartNew();
					using (var client = new TcpClient()) await client.ConnectAsync(target.Host, target.Port);
					time = (int)watch.ElapsedMilliseconds;
					done = true;
				} catch (Exception) {
				}
			});
		}

		public string ip { get; }
		public bool isDone { get { return done; } }
		public int time { get; private set; } = -1;
		public void DestroyPing() { }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fieldList = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fieldList.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		internal IList<KeyValuePair<string, string>> fields { get { return fieldList; } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data { get { return new FormUrlEncodedContent(fieldList).ReadAsByteArrayAsync().Result; } }
	}

	// Downloads on a background task; a coroutine may yield it, and polling isDone from any thread works.
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Task.Run(async () => {
				try {
					var uri = new Uri(url);
					if (uri.IsFile) {
						data = File.ReadAllBytes(uri.LocalPath);
					} else {
						Uri target = GameServerAddress.Redirect(url);
						HttpResponseMessage response = form == null ? await client.GetAsync(target)
							: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
						data = await response.Content.ReadAsByteArrayAsync();
						responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(",", h.Value));
						if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} catch (Exception e) {
					error = e.Message;
				}
				done = true;
			});
		}

		public string url { get; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get; private set; }
		public byte[] bytes { get { return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { }
	}
}
