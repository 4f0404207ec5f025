using System.Collections;
using UnityEngine;

using Core.Utils;

namespace Core.Notifications {

	/// <summary>
	/// Marks its configured notifications read half a second after Start, and again after each
	/// got-notifications or add event while active and enabled.
	/// </summary>
	public class SetNotificationRead : RequestBaseBehaviour {

		public const string PREFAB_NAME = "SetNotificationRead";
		[SerializeField] private Notification[] m_notifications;

		protected override void Awake() {
			base.Awake();

			NotificationEvents.GotNotifications += HandleGotNotifications;
			NotificationEvents.AddLocalNotification += HandleAddLocalNotification;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			NotificationEvents.GotNotifications -= HandleGotNotifications;
			NotificationEvents.AddLocalNotification -= HandleAddLocalNotification;
		}

		protected override void Start() {
			base.Start();

			StartCoroutine(WaitAndClearNotifications());
		}

		private void HandleGotNotifications() {
			if (isActiveAndEnabled) StartCoroutine(WaitAndClearNotifications());
		}
		
		private void HandleAddLocalNotification(string item, string location) {
			// A refresh replays add events, and each one starts another pass. A pass that removes
			// nothing sends no events, which ends the chain.
			if (isActiveAndEnabled) StartCoroutine(WaitAndClearNotifications());
		}

		private IEnumerator WaitAndClearNotifications() {
			yield return new WaitForSeconds(0.5f);
			MonoSingleton<NotificationRefresher>.Instance.SetNotificationsRead(m_notifications);
		}
	}
}
