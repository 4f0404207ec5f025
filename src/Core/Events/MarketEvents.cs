namespace Core.Events
{
	/// <summary>
	/// Static hub for market events. Subscribers must remove their handlers when destroyed.
	/// </summary>
	public class MarketEvents
	{
		public delegate void ProductsFetchedDelegate();
		public static event ProductsFetchedDelegate ProductsFetched;
		public static void SendProductsFetchedEvent()
		{
			if (ProductsFetched != null)
			{
				ProductsFetched();
			}
		}
	}
}
