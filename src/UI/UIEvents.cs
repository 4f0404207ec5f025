namespace UI
{
	/// <summary>
	/// Static hub for UI events (GDPR popup shown and closed, XP reward screen opened, closed and
	/// item equipped). Handlers are static, so subscribers remove themselves.
	/// </summary>
	public static class UIEvents
	{
		public delegate void UIEventDelegate();
		public delegate void UICategoryEventDelegate(string category);

		public static event UIEventDelegate GDPRPopupDisplayed;
		public static void SendGDPRPopupDisplayed()
		{
			if (GDPRPopupDisplayed != null)
			{
				GDPRPopupDisplayed();
			}
		}

		public static event UIEventDelegate GDPRPopupClosed;
		public static void SendGDPRPopupClosed()
		{
			if (GDPRPopupClosed != null)
			{
				GDPRPopupClosed();
			}
		}

		public static event UIEventDelegate XPRewardOpened;
		public static void SendXPRewardOpened()
		{
			if (XPRewardOpened != null)
			{
				XPRewardOpened();
			}
		}

		public static event UIEventDelegate XPRewardClosed;
		public static void SendXPRewardClosed()
		{
			if (XPRewardClosed != null)
			{
				XPRewardClosed();
			}
		}

		public static event UICategoryEventDelegate XPRewardEquip;
		public static void SendXPRewardEquip(string category)
		{
			if (XPRewardEquip != null)
			{
				XPRewardEquip(category);
			}
		}
	}
}
