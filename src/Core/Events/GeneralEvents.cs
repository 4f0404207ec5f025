namespace Core.Events
{
	/// <summary>
	/// Static hub for app-wide events. Handlers are static, so subscribers remove themselves.
	/// </summary>
	public static class GeneralEvents
	{
		public delegate void GeneralEventDelegate();

		/// <summary>
		/// The system back button (Escape) was pressed.
		/// </summary>
		public static event GeneralEventDelegate SystemBackPressed;
		public static void SendSystemBackPressedEvent()
		{
			if (SystemBackPressed != null)
			{
				SystemBackPressed();
			}
		}

		/// <summary>
		/// SlowDeviceCheck finished measuring.
		/// </summary>
		public static event GeneralEventDelegate SlowDeviceChecked;
		public static void SendSlowDeviceCheckedEvent()
		{
			if (SlowDeviceChecked != null)
			{
				SlowDeviceChecked();
			}
		}
	}
}
