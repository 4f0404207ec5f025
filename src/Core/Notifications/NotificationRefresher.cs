using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core.Debugging;
using Core.Utils;

namespace Core.Notifications {

	/// <summary>
	/// Owns the stored local notifications, keyed by item. Adding an item again replaces its
	/// location instead of adding a second entry.
	/// </summary>
	public class NotificationRefresher : MonoSingleton<NotificationRefresher> {

		protected override void Init() {
			AppDelegateLoudspeaker.ReceivedRemoteNotification += HandleRemoteNotification;
			AppDelegateLoudspeaker.OpenURL += HandleOpenURL;
			// Listens to its own add event, so every add, including those replayed by
			// RefreshLocalNotifications, lands in the store and is saved.
			NotificationEvents.AddLocalNotification += HandleAddLocalNotification;

			// Restores what WriteOutLocalNotifications saved. A missing or empty save leaves the
			// store empty.
			string localNotifications = SaveDataManager.GetString("local_notifications", string.Empty);
			if (!string.IsNullOrEmpty(localNotifications)) {
				Hashtable localNotificationsHash = JSON.JsonDecode(localNotifications) as Hashtable;
				foreach (string item in localNotificationsHash.Keys) {
					m_localNotificationLocations[item] = new Notification((Hashtable)localNotificationsHash[item]);
				}
			}
		}

		public void HandleOpenURL(string url) {
		}

		public void HandleAddLocalNotification(string item, string location) {
			m_localNotificationLocations[item] = new Notification(item, location);
			WriteOutLocalNotifications();
		}

		public void HandleRemoteNotification(string payload) {
		}

		public void SetNotificationsRead(Notification[] notifications) {
			int itemsFound = 0;
			List<string> itemsToClear = new List<string>();
			for (int i = 0; i < notifications.Length; i++) {
				string location = notifications[i].location;
				string item = notifications[i].item;
				// An empty item means every stored item at that location is read.
				if (string.IsNullOrEmpty(item)) {
					// Clear all local notifications at this location
					foreach (string clearingItem in m_localNotificationLocations.Keys) {
						if (m_localNotificationLocations[clearingItem].location == location) {
							itemsFound += 1;
							itemsToClear.Add(clearingItem);
						}
					}
					// Removal waits until the loop over Keys ends, because changing a Dictionary
					// while enumerating it throws.
					for (int j = 0; j < itemsToClear.Count; j++) {
						m_localNotificationLocations.Remove(itemsToClear[j]);
					}
				} else if (m_localNotificationLocations.ContainsKey(item)) {
					itemsFound += 1;
					m_localNotificationLocations.Remove(item);
				}
			}

			// Clear events, the refresh and the save happen only when something was removed.
			if (itemsFound > 0) {
				for (int i = 0; i < notifications.Length; i++) {
					string location = notifications[i].location;
					NotificationEvents.SendClearNotificationsLocationEvent(location);
				}
				RefreshLocalNotifications();
				WriteOutLocalNotifications();
			}
		}

		public void SendLocalNotification(string item, string location) {
			NotificationEvents.SendAddLocalNotificationEvent(item, location);
		}

		public void RefreshLocalNotifications() {
			// Widgets zero their counts on this event, so it has to come before the replay below.
			NotificationEvents.RefreshingNotificationsEvent();

			// The replayed adds re-enter HandleAddLocalNotification and write into the store.
			// Enumerating a copy keeps the store from changing under its own enumerator, and the
			// clear lets each entry be re-added once.
			Dictionary<string, Notification> localCopyDict = new Dictionary<string, Notification>(m_localNotificationLocations);
			Dictionary<string, Notification>.Enumerator itr = localCopyDict.GetEnumerator();
			m_localNotificationLocations.Clear();
			while (itr.MoveNext()) {
				KeyValuePair<string, Notification> notification = itr.Current;
				NotificationEvents.SendAddLocalNotificationEvent(notification.Key, notification.Value.location);
			}
		}

		private void WriteOutLocalNotifications() {
			Hashtable localNotificationsHash = new Hashtable();
			foreach (string item in m_localNotificationLocations.Keys) {
				localNotificationsHash.Add(item, m_localNotificationLocations[item].GetHashtable());
			}
			string localNotificationsString = JSON.JsonEncode(localNotificationsHash);
			SaveDataManager.SetString("local_notifications", localNotificationsString);
		}

		private Dictionary<string, Notification> m_localNotificationLocations = new Dictionary<string, Notification>();

	}
}
