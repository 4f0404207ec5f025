/*
 * On Awake, spawns a copy of the assigned widget under this object and passes it the serialized
 * notifications and the clear flag.
 */
using UnityEngine;
using Core.Utils;
using Core.Localisation;

namespace Core.Notifications
{
	public class NotificationHolder : BaseBehaviour
	{
		[System.Serializable]
		public struct LocationFlag
		{
			public Notification notification;
			public string displayTextKey;
		}

		public const string PREFAB_NAME = "NotificationWidget";

		[SerializeField]
		private Notification[] m_notifications;

		[SerializeField]
		private NotificationWidget m_notificationWidget;

		[SerializeField]
		private bool m_clearIstantly = false;

		protected override void Awake()
		{
			base.Awake();

			// Passing false keeps the widget's local position, rotation and scale instead of its
			// world ones.
			NotificationWidget widget = GameObject.Instantiate<NotificationWidget>(m_notificationWidget, transform, false);
			widget.Configure(m_notifications, m_clearIstantly);
		}
	}
}
