using LanneVik;
using UnityEngine;

/// <summary>
/// A cell showing one inventory item in the customise screens.
/// </summary>
public class InventoryItemCellBase : MonoBehaviour
{
	public void Config(InventoryItem item, bool watchVideoToEquip = false)
	{
	}

	public void Refresh()
	{
	}
}
