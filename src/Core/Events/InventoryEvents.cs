namespace Core.Events
{
	/// <summary>
	/// Static hub for inventory events. Subscribers must remove their handlers when destroyed.
	/// </summary>
	public class InventoryEvents
	{
		/// <summary>
		/// fromCache is true when the player's inventory came from the cache, false from the server.
		/// </summary>
		public delegate void InventoryFetchedDelegate(bool fromCache);
		public static event InventoryFetchedDelegate InventoryFetched;
		public static void SendInventoryFetchedEvent(bool fromCache)
		{
			if (InventoryFetched != null)
			{
				InventoryFetched(fromCache);
			}
		}
	}
}
