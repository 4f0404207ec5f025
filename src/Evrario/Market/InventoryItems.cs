namespace Evrario.Market
{
    /// <summary>
    /// Inventory items. This class is where developers define their inventory items so the system knows what initial objects to pull from, when
    /// querying the player's inventory, or querying the inventory item list itself.
    /// </summary>
    public class InventoryItems
    {
    }
}
