using UnityEngine;
using UnityEngine.UI;

using Core.Utils;

namespace Core.Notifications {

	/// <summary>
	/// Shows a count and flag for its configured locations. The count is rebuilt from add events
	/// after each refresh.
	/// </summary>
	public class NotificationWidget : BaseBehaviour {

		private Notification[] m_notifications;
		private bool m_clearInstantly;
		private int m_numTotalLocal;

		[SerializeField] private Text m_num;
		[SerializeField] private GameObject m_notification;
		[SerializeField] private GameObject m_flag;

		protected override void Awake() {
			base.Awake();

			NotificationEvents.RefreshingNotifications += HandleRefreshingNotifications;
			NotificationEvents.AddLocalNotification += HandleAddLocalNotification;
			NotificationEvents.ClearNotificationsLocation += HandleClearNotificationsLocation;
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			NotificationEvents.RefreshingNotifications -= HandleRefreshingNotifications;
			NotificationEvents.AddLocalNotification -= HandleAddLocalNotification;
			NotificationEvents.ClearNotificationsLocation -= HandleClearNotificationsLocation;
		}

		protected override void OnReEnable() {
			base.OnReEnable();
			MonoSingleton<NotificationRefresher>.Instance.RefreshLocalNotifications();
		}

		/// <summary>
		/// Hides the flag and triggers a refresh, so the count restarts from the stored
		/// notifications.
		/// </summary>
		public void Configure(Notification[] notifications, bool clearInstantly) {
			m_notifications = notifications;
			m_clearInstantly = clearInstantly;
			if (m_flag != null) {
				m_flag.SetActive(false);
			}
			MonoSingleton<NotificationRefresher>.Instance.RefreshLocalNotifications();
		}

		public bool IsShowingNotification() {
			return m_notification.activeInHierarchy;
		}

		/// <summary>
		/// Only the first configured entry with this location changes.
		/// </summary>
		public void SetItemForLocation(string location, string item) {
			if (m_notifications == null) {
				return;
			}

			int index = -1;
			for (int i = 0; i < m_notifications.Length; i++) {
				if (m_notifications[i].location == location) {
					index = i;
					break;
				}
			}

			if (index == -1) {
				return;
			}

			m_notifications[index].item = item;
		}
		
		public void HandleRefreshingNotifications() {
			m_numTotalLocal = 0;
			if (m_clearInstantly) {
				if (m_notification != null) {
					m_notification.SetActive(false);
				}
				if (m_flag != null) {
					m_flag.SetActive(false);
				}
			}
		}

		public void ForceClearFlag() {
			if (m_flag != null) {
				m_flag.SetActive(false);
			}
		}

		public void HandleClearNotificationsLocation(string location) {
			if (m_notifications == null) {
				return;
			}

			int index = -1;
			for (int i = 0; i < m_notifications.Length; i++) {
				if (m_notifications[i].location == location) {
					index = i;
					break;
				}
			}

			if (index == -1) {
				return;
			}
			
			// The count resets here, but the badge and flag are hidden only when m_clearInstantly
			// is set.
			m_numTotalLocal = 0;
			if (m_clearInstantly) {
				if (m_notification != null) {
					m_notification.SetActive(false);
				}
				if (m_flag != null) {
					m_flag.SetActive(false);
				}
			}
		}

		public void HandleAddLocalNotification(string item, string location) {
			if (m_notifications == null) {
				return;
			}

			for (int i = 0; i < m_notifications.Length; i++) {
				if (m_notifications[i].location == location) {
					// An entry with an empty item matches every item at its location, and each
					// matching entry adds one. Example: one entry for location L with no item,
					// then adds of items a and b at L, gives 2.
					if (string.IsNullOrEmpty(m_notifications[i].item) || m_notifications[i].item == item) {
						m_numTotalLocal += 1;
					}
				}
			}

			ApplyTotal();
			
			// The flag is switched on here. Only a zero count with m_clearInstantly set, a refresh
			// or clear with m_clearInstantly set, ForceClearFlag or Configure switch it off.
			if (m_flag != null) {
				if (m_clearInstantly && m_numTotalLocal == 0) {
					m_flag.SetActive(false);
				} else {
					if (m_numTotalLocal > 0) {
						m_flag.SetActive(true);
					}
				}
			}
		}

		private void ApplyTotal() {
			int total = m_numTotalLocal;

			if (m_num != null) {
				m_num.text = total.ToString();
			}

			if (m_notification != null) {
				m_notification.SetActive(total > 0);
			}
		}
	}
}
