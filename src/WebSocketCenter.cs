/*
 * Keeps one WebSocket link to the game server, sends client events as JSON text and turns incoming
 * messages into work run from Unity's Update loop. Outgoing sends go through retryUntilSuccess,
 * which runs them at once when the socket is open or else queues them in actionQueue and starts a
 * connection; OnWebSocketUnityOpen then replays that queue. Incoming text flows through
 * OnWebSocketUnityReceiveMessage, parseEmitDataFromServer and handleEmitAction, which mostly
 * append closures to receivedActions for Update to run and clear. The connecting flag, cleared by
 * the open, close and error callbacks, blocks a second socket while one is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class WebSocketCenter : Singleton<WebSocketCenter>, WebSocketUnityDelegate
{
	private WebSocketUnity webSocket;
	/// <summary>
	/// True from a successful Open() call until the delegate reports open, close or error.
	/// </summary>
	private bool connecting;

	public const string SIMPLE_ACTION = "simpleAction";
	public const string SIMPLE_ACTION_WITH_PROPERTY = "simpleActionWithProperty";
	public const string ACTION_DISCONNECT = "disconnect";
	public const string ACTION_CLIENT_REGISTER = "registerClientInfo";
	public const string ACTION_UPDATE_CLIENT_INFO = "updateClientInfo";
	public const string ACTION_AFTER_ATTACKED = "afterAttack";
	public const string ACTION_COURSE_CHANGED = "courseChange";
	public const string ACTION_MAP_REFRESH = "refreshMap";
	public const string ACTION_RELOAD_PAGE = "reloadPage";

	/// <summary>
	/// Sends waiting for the socket to open; replayed and emptied in OnWebSocketUnityOpen, dropped
	/// by CloseConnection.
	/// </summary>
	private List<System.Action> actionQueue = new List<System.Action>();
	/// <summary>
	/// Work produced by incoming messages, deferred until the next Update.
	/// </summary>
	private List<System.Action> receivedActions = new List<System.Action>();

	class EmitData
	{
		public string action { get; set; }
		public JSONNode data { get; set; }
	}

	void Update()
	{
		// Reversing first makes actions run newest first: with A then B added, B runs, then A.
		receivedActions.Reverse();
		foreach (System.Action action in receivedActions)
		{
			action.Invoke();
		}
		receivedActions.Clear();
	}

	protected override void Initialize()
	{
		connectToWebSocketServer();
	}

	public void CloseConnection()
	{
		// Both queues are emptied so pending sends and received work are not run after a later
		// reconnect.
		actionQueue.Clear();
		receivedActions.Clear();
		if (webSocket != null && webSocket.IsOpened())
		{
			webSocket.Close();
		}
	}

	private void connectToWebSocketServer()
	{
		RSG.Promise.Resolved()
			.Then(() => {
				// Skips creating a new socket while one is already open or still connecting, so
				// repeated calls do not open a second link.
				if (!isWebsocketAvailable() && !connecting)
				{
					try
					{
						webSocket = new WebSocketUnity(ServerDef.WEB_SOCEKT_HOST, this);
						webSocket.Open();
						// Set only after Open returns without throwing; on an exception the flag
						// stays false, so a later call can try again.
						connecting = true;
					}
					catch (Exception e)
					{
						Debug.LogError("Can not connect to WebSocket Server:" + e.Message);
					}
				}
			});
	}

	public void RegisterUser()
	{
		retryUntilSuccess(sendUserData);
	}

	private void sendUserData()
	{
		// With no current user nothing is sent, and the action still counts as done, so it is not
		// run again.
		if (Singleton<UserManager>.Instance.CurrentUser() != null)
		{
			var emitData = new Dictionary<string, string>();
			emitData.Add("username", Singleton<UserManager>.Instance.CurrentUser().account);
			emitData.Add("userGCId", Singleton<UserManager>.Instance.CurrentGc().id.ToString());
			emitData.Add("courseId", Singleton<UserManager>.Instance.CurrentUser().current_course_id.ToString());
			emitData.Add("userId", Singleton<UserManager>.Instance.CurrentUser().id.ToString());

			webSocket.Send(genEmitDataString(ACTION_CLIENT_REGISTER, emitData));
		}
	}

	private bool isWebsocketAvailable()
	{
		return (webSocket != null && webSocket.IsOpened());
	}

	/// <summary>
	/// Each action runs exactly once: immediately when open, or when the next open event replays
	/// the queue.
	/// </summary>
	private void retryUntilSuccess(System.Action action)
	{
		if (isWebsocketAvailable())
		{
			action();
		}
		else
		{
			actionQueue.Add(action);
			connectToWebSocketServer();
		}
	}

	/// <summary>
	/// For registration this yields {"action": "registerClientInfo",
	/// "data":{"username":...,"userGCId":...}}, with the dictionary serialized as a JSON object.
	/// </summary>
	private string genEmitDataString(string actionName, Dictionary<string, string> data = null)
	{
		string dataString = Facebook.MiniJSON.Json.Serialize(data);
		string emitDataString = "{\"action\": \"" + actionName + "\", \"data\":" + dataString + "}";
		return emitDataString;
	}

	/// <summary>
	/// stringData is inserted without quoting, so it must already be a JSON value.
	/// </summary>
	private string genEmitDataString(string actionName, string stringData = "")
	{
		string emitDataString = "{\"action\": \"" + actionName + "\", \"data\":" + stringData + "}";
		return emitDataString;
	}

	private void parseEmitDataFromServer(string dataString)
	{
		try {
			JSONNode receivedData = JSON.Parse(dataString);
			EmitData emitData = new EmitData();
			emitData.action = receivedData["action"];
			emitData.data = receivedData["data"];
			// Called inside the try, so exceptions thrown by the handlers are logged here too.
			handleEmitAction(emitData);
		}
		catch (Exception e)
		{
			Debug.LogError("WebSocket error: Parse emit data from server \n" + e.Message);
		}
	}

	public void EmitMapRefresh(int x, int y)
	{
		var request = APIUsers.GetNearByGcIDs(x, y);
		Singleton<RequestManager>.Instance.DoQuery(request)
			.Then(response => {
				// Strips every double quote from the response text, so ["1","2"] becomes [1,2],
				// which is then sent as raw data.
				string gcIdsString = response.Data.ToString().Replace("\"", string.Empty);
				retryUntilSuccess(() => { webSocket.Send(genEmitDataString(ACTION_MAP_REFRESH, gcIdsString)); });
			});
	}

	public void EmitAttack(int orgOwnerGcId, int x, int y)
	{
		if (orgOwnerGcId > 0)
		{
			retryUntilSuccess(() => {
				// Built when the closure runs, so the nickname is read at send time; serializing
				// it escapes quotes, and null becomes "". With x=3, y=5, owner 12 the tail is
				// "x":3, "y":5} , "gcids":[12].
				string emitDataString = "{\"action\":[\"toastMessager\",\"hexagon_attacked_by\"], \"params\":{\"name\":"
						+ Facebook.MiniJSON.Json.Serialize(Singleton<UserManager>.Instance.CurrentUser().nickname ?? string.Empty) + ",  \"x\":" + x + ", \"y\":" + y + "} , \"gcids\":["
						+ orgOwnerGcId + "]}";
				webSocket.Send(genEmitDataString(SIMPLE_ACTION, emitDataString));
			});
		}

	}

	private void handleEmitAction(EmitData emitData)
	{
		switch (emitData.action)
		{
			case ACTION_MAP_REFRESH:
				receivedActions.Add(() => { Debug.Log("Receive Map Refresh"); Singleton<MapManager>.Instance.RefreshMap(); });
				break;
			case ACTION_AFTER_ATTACKED:
				parseAfterAttack(emitData.data);
				break;
			case ACTION_COURSE_CHANGED:
				receivedActions.Add(() => { Debug.Log("Receive Course Changed"); });
				break;
			case ACTION_RELOAD_PAGE:
				parseReloadPage(emitData.data);
				break;
			case SIMPLE_ACTION:
				parseSimpleAction(emitData.data);
				break;
			case SIMPLE_ACTION_WITH_PROPERTY:
				parseSimpleActionWithProperty(emitData.data);
				break;
			default:
				receivedActions.Add(() => { Debug.Log("Receive Unknow Action: " + emitData.action); });
				break;
		}

	}

	private void parseAfterAttack(JSONNode data)
	{
		string attakerName = data["attackerName"];
		// The map refresh runs immediately here rather than in Update; only the log line is
		// deferred.
		Singleton<MapManager>.Instance.RefreshMap();
		receivedActions.Add(() => { Debug.Log(attakerName + " attacked your land"); });
	}

	private void parseReloadPage(JSONNode data)
	{
		receivedActions.Add(() => { 
			Debug.Log("Current course changed, reloading map");
			Singleton<MapSceneManager>.Instance.ReloadScene();
		});
	}

	private void parseSimpleActionWithProperty(JSONNode data)
	{
	}

	private void parseSimpleAction(JSONNode data)
	{
		// The second element of the action array is the sub-action, matching the
		// ["toastMessager","hexagon_attacked_by"] pair sent by EmitAttack.
		string action = data["action"][1];
		if (action == "hexagon_attacked_by")
		{
			string attackerName = data["params"]["name"];
			int targetX = data["params"]["x"].AsInt;
			int targetY = data["params"]["y"].AsInt;
			receivedActions.Add(() => { Debug.Log("You are attacking by " + attackerName + " on " + targetX + "," + targetY); });
		}
		else if (action == "refreshMsg")
		{
			receivedActions.Add(() => { Debug.Log("You've got new message "); });
		}
		else
		{
			// Any other sub-action only logs.
			receivedActions.Add(() => { Debug.Log("Map Refresh"); });
		}
	}

	private void sendDataSample()
	{
		if (webSocket != null && webSocket.IsOpened())
		{
			// Converting to byte array.

			int x = 42;
			int y = 33;
			// Eight bytes: x in 0–3 and y in 4–7, in the machine's byte order from BitConverter.
			byte[] bytes = new byte[8];

			byte[] bytesx = BitConverter.GetBytes(x);
			byte[] bytesy = BitConverter.GetBytes(y);
			bytesx.CopyTo(bytes, 0);
			bytesy.CopyTo(bytes, 4);

			webSocket.Send(bytes);
		}
	}

	#region WebSocketUnityDelegate implementation

	public void OnWebSocketUnityOpen(string sender)
	{
		Debug.Log("WebSocket connected, " + sender);
		// Clearing the flag first ends the pending state; queued sends then replay newest first.
		connecting = false;

		actionQueue.Reverse();
		foreach (System.Action action in actionQueue)
		{
			action.Invoke();
		}
		actionQueue.Clear();
	}

	public void OnWebSocketUnityClose(string reason)
	{
		Debug.Log("WebSocket Close : " + reason);
		// Lets the next retryUntilSuccess create a new socket; queued sends stay until that socket
		// opens.
		connecting = false;
	}

	public void OnWebSocketUnityReceiveMessage(string message)
	{
		Debug.Log("Received from server : " + message);
		parseEmitDataFromServer(message);
	}

	// Received base64 encoded byte[] from Javascript interface.
	public void OnWebSocketUnityReceiveDataOnMobile(string base64EncodedData)
	{
		// The base64 text is decoded to bytes and then handled like binary data.
		byte[] data = webSocket.decodeBase64String(base64EncodedData);
		OnWebSocketUnityReceiveData(data);
	}

	public void OnWebSocketUnityReceiveData(byte[] data)
	{
		// Reads the same layout as sendDataSample, so data must hold at least eight bytes.
		int x = BitConverter.ToInt32(data, 0);
		int y = BitConverter.ToInt32(data, 4);
		Debug.Log("Received data from server : " + x + ", " + y);
	}

	public void OnWebSocketUnityError(string error)
	{
		Debug.LogError("WebSocket Error : " + error);
		// As on close, a failed or dropped link no longer blocks a new connection attempt.
		connecting = false;

	}
	#endregion
}
