// Stand-in for BestHTTP (HTTP client plugin): HTTPRequest/HTTPResponse as a working replacement over HttpClient.
// Every request goes to GameServerAddress.Redirect(uri) (path and query kept); the callback runs on the engine
// loop (EngineLoop.Post) and gets a null response when the connection fails or times out (Timeout, 60 s).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public class HTTPRequest
	{
		static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Uri uri;
		readonly HTTPMethods method;
		readonly OnRequestFinishedDelegate callback;
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		byte[] formData;

		public TimeSpan Timeout { get; set; }
		public Exception Exception { get; private set; }

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

		public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			this.method = method;
			this.callback = callback;
			Timeout = TimeSpan.FromSeconds(60);
		}

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public void SetFields(WWWForm form)
		{
			formData = form.data;
		}

		public HTTPRequest Send()
		{
			Task.Run(Run);
			return this;
		}

		async Task Run()
		{
			HTTPResponse response = null;
			try {
				var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), GameServerAddress.Redirect(uri.ToString()));
				if (formData != null) {
					message.Content = new ByteArrayContent(formData);
					message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (var header in headers) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				using (var timeout = new CancellationTokenSource(Timeout))
				using (var reply = await client.SendAsync(message, timeout.Token)) {
					response = new HTTPResponse((int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync(timeout.Token));
				}
			} catch (Exception e) {
				Exception = e;
			}
			EngineLoop.Post(() => callback(this, response));
		}
	}

	public class HTTPResponse
	{
		public int StatusCode { get; private set; }
		public byte[] Data { get; private set; }

		public HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data;
		}

		public bool IsSuccess {
			get { return StatusCode >= 200 && StatusCode < 300; }
		}

		public string DataAsText {
			get { return Encoding.UTF8.GetString(Data); }
		}

		// Images are not decoded: a blank placeholder texture stands for the downloaded picture.
		public Texture2D DataAsTexture2D {
			get { return new Texture2D(1, 1); }
		}
	}
}
