// Stand-in for UTNotifications (local and push notifications plugin): nothing reaches the device. Scheduled and
// posted notifications are kept in Scheduled / Posted (Cancel/Hide clear them); the first Initialize sends
// RegistrationId (if set) to OnSendRegistrationId on a frame RegistrationSeconds later; a test delivers a push with
// RaiseNotificationsReceived.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public class ReceivedNotification
	{
		public string title;
		public string text;
		public int id;
		public string notificationProfile;
		public int triggerInSeconds;

		public ReceivedNotification(string title, string text, int id, string notificationProfile, int triggerInSeconds = 0)
		{
			this.title = title;
			this.text = text;
			this.id = id;
			this.notificationProfile = notificationProfile;
			this.triggerInSeconds = triggerInSeconds;
		}
	}

	public class Manager
	{
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);
		public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

		public static Manager Instance { get; private set; } = new Manager();
		public static string RegistrationId = "test-registration-id";
		public const string ProviderName = "FCM";
		// The round trip to the push service: the id comes back this long after the first Initialize.
		public const float RegistrationSeconds = 3f;

		public event OnSendRegistrationIdHandler OnSendRegistrationId;
		public event OnNotificationsReceivedHandler OnNotificationsReceived;

		public readonly List<ReceivedNotification> Scheduled = new List<ReceivedNotification>();
		public readonly List<ReceivedNotification> Posted = new List<ReceivedNotification>();
		public bool WillHandleReceivedNotifications { get; private set; }
		public int Badge { get; private set; }
		bool initialized;

		// Tests: a fresh manager (no handlers, nothing recorded, not initialized).
		public static void Reset()
		{
			Instance = new Manager();
		}

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			WillHandleReceivedNotifications = willHandleReceivedNotifications;
			if (!initialized && RegistrationId != null) {
				string id = RegistrationId;
				float due = Time.realtimeSinceStartup + RegistrationSeconds;
				Action send = null;
				send = () => {
					if (Time.realtimeSinceStartup < due) EngineLoop.Post(send);
					else if (OnSendRegistrationId != null) OnSendRegistrationId(ProviderName, id);
				};
				EngineLoop.Post(send);
			}
			initialized = true;
			return true;
		}

		public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null)
		{
			Posted.Add(new ReceivedNotification(title, text, id, notificationProfile));
		}

		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null)
		{
			Scheduled.Add(new ReceivedNotification(title, text, id, notificationProfile, triggerInSeconds));
		}

		public void HideAllNotifications()
		{
			Posted.Clear();
		}

		public void CancelAllNotifications()
		{
			Scheduled.Clear();
		}

		public void SetBadge(int badge)
		{
			Badge = badge;
		}

		public void RaiseNotificationsReceived(IList<ReceivedNotification> notifications)
		{
			if (OnNotificationsReceived != null) OnNotificationsReceived(notifications);
		}
	}
}
