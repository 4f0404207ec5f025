using Core.Utils;
using LanneVik;

/// <summary>
/// Knows the art and theme of each inventory item and equips them.
/// </summary>
public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
{
	public InventoryItemAccessor GetItemInformation(InventoryItem item)
	{
		return null;
	}

	public void EquipItem(InventoryItem item)
	{
	}
}
