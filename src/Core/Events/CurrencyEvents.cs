namespace Core.Events
{
	/// <summary>
	/// Static hub for currency events. Subscribers must remove their handlers when destroyed.
	/// </summary>
	public class CurrencyEvents
	{
		public delegate void CurrencyUpdateDelegate(int balance);
		public static event CurrencyUpdateDelegate CurrencyUpdate;
		public static void SendEventCurrencyUpdate(int balance)
		{
			if (CurrencyUpdate != null)
			{
				CurrencyUpdate(balance);
			}
		}
	}
}
