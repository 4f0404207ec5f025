using System;
using System.Collections.Generic;

namespace Core.Utils
{
	/// <summary>
	/// Passes the OS's app delegate messages (memory warning, remote notification, opened URL) on
	/// as static events. The OS side sends them to this object by name (OnReceivedMemoryWarning,
	/// OnReceivedRemoteNotification, OnOpenURL); messages that come before SetReadyForMessages are
	/// held and passed on, in order, at the first frame after it (as the OS side sends its queue
	/// once told, so listeners subscribed right after the call get them too).
	/// </summary>
	public class AppDelegateLoudspeaker : MonoSingleton<AppDelegateLoudspeaker>
	{
		public static event Action ReceivedMemoryWarning;
		public static event Action<string> ReceivedRemoteNotification;
		public static event Action<string> OpenURL;

		private bool m_readyForMessages;
		private List<Action> m_heldMessages = new List<Action>();

		public void SetReadyForMessages()
		{
			m_readyForMessages = true;
		}

		protected override void Update()
		{
			base.Update();

			if (m_readyForMessages && m_heldMessages.Count > 0)
			{
				List<Action> held = new List<Action>(m_heldMessages);
				m_heldMessages.Clear();
				for (int i = 0; i < held.Count; i++)
				{
					held[i]();
				}
			}
		}

		public void OnReceivedMemoryWarning(string message)
		{
			Deliver(() =>
			{
				if (ReceivedMemoryWarning != null)
				{
					ReceivedMemoryWarning();
				}
			});
		}

		public void OnReceivedRemoteNotification(string payload)
		{
			Deliver(() =>
			{
				if (ReceivedRemoteNotification != null)
				{
					ReceivedRemoteNotification(payload);
				}
			});
		}

		public void OnOpenURL(string url)
		{
			Deliver(() =>
			{
				if (OpenURL != null)
				{
					OpenURL(url);
				}
			});
		}

		private void Deliver(Action message)
		{
			if (m_readyForMessages && m_heldMessages.Count == 0)
			{
				message();
			}
			else
			{
				m_heldMessages.Add(message);
			}
		}
	}
}
