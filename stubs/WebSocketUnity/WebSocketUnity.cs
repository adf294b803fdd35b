// Stand-in for WebSocketUnity (WebSocket client plugin): a working replacement over ClientWebSocket.
// The URL goes through GameServerAddress.Redirect; every event reaches the handler on the engine loop (EngineLoop.Post).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public interface WebSocketUnityDelegate
{
	void OnWebSocketUnityOpen(string sender);
	void OnWebSocketUnityClose(string reason);
	void OnWebSocketUnityReceiveMessage(string message);
	void OnWebSocketUnityReceiveDataOnMobile(string base64EncodedData);
	void OnWebSocketUnityReceiveData(byte[] data);
	void OnWebSocketUnityError(string error);
}

public class WebSocketUnity
{
	readonly Uri uri;
	readonly WebSocketUnityDelegate handler;
	readonly ClientWebSocket socket = new ClientWebSocket();
	readonly object sendLock = new object();
	readonly TaskCompletionSource<bool> connected = new TaskCompletionSource<bool>();
	Task sending;
	bool opened;

	public WebSocketUnity(string url, WebSocketUnityDelegate handler)
	{
		uri = GameServerAddress.Redirect(url);
		this.handler = handler;
		sending = connected.Task;
	}

	public bool IsOpened()
	{
		return opened;
	}

	public void Open()
	{
		Task.Run(Run);
	}

	public void Close()
	{
		opened = false;
		Enqueue(() => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "close", CancellationToken.None));
	}

	public void Send(string message)
	{
		Enqueue(() => socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None));
	}

	public void Send(byte[] data)
	{
		Enqueue(() => socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None));
	}

	public byte[] decodeBase64String(string text)
	{
		return Convert.FromBase64String(text);
	}

	// ClientWebSocket takes one send at a time, so sends wait for the connection and run in order, one after the other.
	void Enqueue(Func<Task> send)
	{
		lock (sendLock) {
			sending = sending.ContinueWith(_ => send()).Unwrap().ContinueWith(t => {
				if (t.IsFaulted) Post(() => handler.OnWebSocketUnityError(t.Exception.GetBaseException().Message));
			});
		}
	}

	async Task Run()
	{
		try {
			try {
				await socket.ConnectAsync(uri, CancellationToken.None);
			} finally {
				connected.TrySetResult(true);
			}
			Post(() => { opened = true; handler.OnWebSocketUnityOpen(uri.ToString()); });
			var buffer = new byte[8192];
			while (true) {
				var message = new MemoryStream();
				WebSocketReceiveResult result;
				do {
					result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					message.Write(buffer, 0, result.Count);
				} while (!result.EndOfMessage);
				if (result.MessageType == WebSocketMessageType.Close) {
					string reason = result.CloseStatusDescription ?? string.Empty;
					if (socket.State == WebSocketState.CloseReceived) {
						await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, reason, CancellationToken.None);
					}
					Post(() => { opened = false; handler.OnWebSocketUnityClose(reason); });
					return;
				}
				byte[] data = message.ToArray();
				if (result.MessageType == WebSocketMessageType.Text) {
					Post(() => handler.OnWebSocketUnityReceiveMessage(Encoding.UTF8.GetString(data)));
				} else {
					Post(() => handler.OnWebSocketUnityReceiveData(data));
				}
			}
		} catch (Exception e) {
			Post(() => { opened = false; handler.OnWebSocketUnityError(e.Message); });
		}
	}

	static void Post(Action action)
	{
		EngineLoop.Post(action);
	}
}
