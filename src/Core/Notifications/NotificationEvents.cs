using UnityEngine;
using Core.Debugging;

namespace Core.Notifications {

	/// <summary>
	/// Static hub for notification events. The events are static, so each subscriber has to remove
	/// its handler when destroyed or it keeps being called.
	/// </summary>
	public class NotificationEvents {

		public delegate void UnseenMessagesDelegate(string location, int count);
		public static event UnseenMessagesDelegate SendUnseenMessages;
		public static void SendUnseenMessagesEvent(string location, int count) {
			// Raising an event with no subscribers does nothing, not even the log line; the other
			// senders follow the same rule.
			if (SendUnseenMessages != null) {
				Debugger.Log("Event Unseen Messages Sent " + location + ", " + count.ToString(), Debugger.Severity.MESSAGE, Debugger.LogID.NOTIFICATIONS);
				SendUnseenMessages(location, count);
			}
		}

		public delegate void GotNotificationsDelegate();
		public static event GotNotificationsDelegate GotNotifications;
		public static void SendGotNotificationsEvent() {
			if (GotNotifications != null) {
				Debugger.Log("Got notifications", Debugger.Severity.MESSAGE, Debugger.LogID.NOTIFICATIONS);
				GotNotifications();
			}
		}

		public delegate void RefreshingNotificationsDelegate();
		public static event RefreshingNotificationsDelegate RefreshingNotifications;
		public static void RefreshingNotificationsEvent() {
			if (RefreshingNotifications != null) {
				Debugger.Log("Refreshing notifications", Debugger.Severity.MESSAGE, Debugger.LogID.NOTIFICATIONS);
				RefreshingNotifications();
			}
		}

		/// <summary>
		/// item keys the stored notification, and location decides which widgets count it.
		/// </summary>
		public delegate void AddLocalNotificationDelegate(string item, string location);
		public static event AddLocalNotificationDelegate AddLocalNotification;
		public static void SendAddLocalNotificationEvent(string item, string location) {
			if (AddLocalNotification != null) {
				Debugger.Log("AddLocalNotification", Debugger.Severity.MESSAGE, Debugger.LogID.NOTIFICATIONS);
				AddLocalNotification(item, location);
			}
		}

		public delegate void ClearNotificationsLocationDelegate(string location);
		public static event ClearNotificationsLocationDelegate ClearNotificationsLocation;
		public static void SendClearNotificationsLocationEvent(string location) {
			if (ClearNotificationsLocation != null) {
				Debugger.Log("SendClearNotificationsLocationDelegateEvent", Debugger.Severity.MESSAGE, Debugger.LogID.NOTIFICATIONS);
				ClearNotificationsLocation(location);
			}
		}
	}
}
