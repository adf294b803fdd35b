/*
 * Covers push notifications and live socket updates for the same test class: registration on
 * sign-in, reminders scheduled on pause, posting a received push, and socket messages in both
 * directions. Listen and Receive act as a second player's socket, so messages the client sends can
 * be read. LiveUpdatesRefreshOrReloadTheMap counts server requests by path to see that each pushed
 * action made the client ask again.
 */
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public partial class SocialTests
{
	[Fact]
	public void NotificationsRegisterForPushAndRemindOnPause()
	{
		// The manager is reset before its instance is taken, so the registration, scheduled and
		// posted lists start empty.
		UTNotifications.Manager.Reset();
		var manager = UTNotifications.Manager.Instance;
		SignIn();
		// The server must receive the same registration id the manager holds.
		Assert.True(RunUntil(() => World.ByName("alice").PushRegId == UTNotifications.Manager.RegistrationId));

		EngineLoop.Broadcast("OnApplicationPause", true);
		// Trigger times are in seconds, so dividing by 86400 gives days. While signed in, the
		// reminders fall at 3, 7, 15 and 30 days.
		Assert.Equal(new[] { 3, 7, 15, 30 }, manager.Scheduled.Select(n => n.triggerInSeconds / 86400));
		Assert.Equal("Your lands need you. Come back!", manager.Scheduled[0].text);
		EngineLoop.Broadcast("OnApplicationPause", false);
		// Resuming clears every scheduled reminder.
		Assert.Empty(manager.Scheduled);

		Scenes.Register();
		Singleton<AccountProviderManager>.Instance.SignOut();
		RunUntil(() => false, 0.2f);
		EngineLoop.Broadcast("OnApplicationPause", true);
		// After signing out, pausing schedules the shorter 1, 3 and 7 day series instead.
		Assert.Equal(new[] { 1, 3, 7 }, manager.Scheduled.Select(n => n.triggerInSeconds / 86400));
		EngineLoop.Broadcast("OnApplicationPause", false);

		// Signed in again, a push is posted once.
		SignIn();
		manager.RaiseNotificationsReceived(new[] { new UTNotifications.ReceivedNotification("News", "A new class opened.", 1, null) });
		// One received notification has to be posted exactly once.
		Assert.Equal("A new class opened.", Assert.Single(manager.Posted).text);
	}

	// A second player's connection to the server's socket, registered as gcId.
	static ClientWebSocket Listen(int gcId)
	{
		var ws = new ClientWebSocket();
		// The socket host from the server definitions is redirected before connecting, and each
		// call blocks until it finishes.
		ws.ConnectAsync(GameServerAddress.Redirect(ServerDef.WEB_SOCEKT_HOST), default).Wait();
		// The registration sends gcId as a JSON string inside the data object.
		ws.SendAsync(Encoding.UTF8.GetBytes("{\"action\":\"registerClientInfo\",\"data\":{\"userGCId\":\"" + gcId + "\"}}"), WebSocketMessageType.Text, true, default).Wait();
		return ws;
	}

	static string Receive(ClientWebSocket ws)
	{
		var buffer = new byte[4096];
		// One receive fills at most 4096 bytes and is cancelled after 5 seconds. Only the bytes it
		// returns are decoded.
		var result = ws.ReceiveAsync(buffer, new CancellationTokenSource(5000).Token).Result;
		return Encoding.UTF8.GetString(buffer, 0, result.Count);
	}

	[Fact]
	public void LiveUpdatesRegisterOnSignInTellNearbyPlayersAndActOnPushes()
	{
		SignIn();
		var logs = new List<string>();
		Application.logMessageReceived += (message, trace, type) => logs.Add(message);
		int alice = World.ByName("alice").Gc.id, rival = World.ByName("rival").Gc.id;
		Assert.True(RunUntil(() => {
			// The message is sent again on every outer check. Each try waits 0.3 seconds for the
			// toast's log line, for up to 5 seconds in all.
			World.Send("simpleAction", JsonNode.Parse("{\"action\":[\"toastMessager\",\"hexagon_attacked_by\"],\"params\":{\"name\":\"Rival\",\"x\":4,\"y\":0}}"), new[] { alice });
			return RunUntil(() => logs.Contains("You are attacking by Rival on 4,0"), 0.3f);
		}, 5f));
		// Signing in has opened exactly one socket to the server.
		Assert.Equal(1, World.SocketCount);

		using ClientWebSocket other = Listen(rival);
		RunUntil(() => false, 0.2f);
		Singleton<WebSocketCenter>.Instance.EmitMapRefresh(6, 0);
		Singleton<WebSocketCenter>.Instance.EmitAttack(rival, 6, 0);
		string[] got = new string[2];
		// Both receives run on another thread while the engine loop keeps running here. The two
		// messages may come in either order, hence the Contains checks.
		var receiving = System.Threading.Tasks.Task.Run(() => { got[0] = Receive(other); got[1] = Receive(other); });
		Assert.True(RunUntil(() => receiving.IsCompleted));
		Assert.Contains(got, m => m.Contains("\"refreshMap\""));
		Assert.Contains(got, m => m.Contains("hexagon_attacked_by") && m.Contains("\"Alice\""));
	}

	[Fact]
	public void LiveUpdatesRefreshOrReloadTheMap()
	{
		MapScene.Register();
		Assert.True(MapScene.Open());
		Assert.True(MapScene.ToMap());
		int alice = World.ByName("alice").Gc.id;
		// Counts the requests to path, sends the action to the player and waits for the count to
		// grow.
		bool After(string action, string data, string path)
		{
			int before = Asked(path);
			World.Send(action, JsonNode.Parse(data), new[] { alice });
			return RunUntil(() => Asked(path) > before);
		}

		Assert.True(After("refreshMap", "{}", "/api/map/refresh"));
		Assert.True(After("afterAttack", "{\"attackerName\":\"Rival\"}", "/api/map/refresh"));
		// Two reloads asked for in a row: one runs (one sign-in), its loading screen tells of the change of course.
		int signIns = Asked("/api/sign_in");
		// Two reloads are sent back to back, and only one extra sign-in may follow.
		World.Send("reloadPage", JsonNode.Parse("{}"), new[] { alice });
		World.Send("reloadPage", JsonNode.Parse("{}"), new[] { alice });
		Assert.True(RunUntil(() => Modal("ModalLoadingProgress")?.GetComponent<LoadingProgress>().descriptionText.text == Term("DaltetoTask/Loading/ChangeCourse")));
		Assert.True(RunUntil(() => MapScene.Loaded, 30f));
		// For 2 seconds after loading, the map must stay loaded with no tip, so the check expects
		// the wait to fail.
		Assert.False(RunUntil(() => !MapScene.Loaded || MapScene.Tip != "", 2));
		Assert.Equal(signIns + 1, Asked("/api/sign_in"));
	}
}
