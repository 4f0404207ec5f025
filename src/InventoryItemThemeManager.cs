using Core;
using Core.Utils;
using LanneVik;
using UnityEngine;

/// <summary>
/// Knows the art and theme of each inventory item (an InventoryItemAccessor asset at
/// Resources/InventoryItems/&lt;clientID&gt;) and keeps the item equipped in each category.
/// </summary>
public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
{
	#region constants
	private const string ITEMS_PATH = "InventoryItems/";
	#endregion

	#region public methods
	/// <summary>
	/// Null for an item the theme has no asset for.
	/// </summary>
	public InventoryItemAccessor GetItemInformation(InventoryItem item)
	{
		return item == null ? null : Resources.Load<InventoryItemAccessor>(ITEMS_PATH + item.clientID);
	}

	/// <summary>
	/// Saves the item as the one its category shows.
	/// </summary>
	public void EquipItem(InventoryItem item)
	{
		InventoryItemAccessor info = GetItemInformation(item);
		if (info != null)
		{
			SaveDataManager.SetString(BucketThemeManager.CURRENT_THEME_SAVE_DATA, info.category, info.clientID);
		}
	}

	/// <summary>
	/// Until an item of the category is equipped, its default item is.
	/// </summary>
	public bool IsEquipped(InventoryItem item)
	{
		InventoryItemAccessor info = GetItemInformation(item);
		return info != null && SaveDataManager.GetString(BucketThemeManager.CURRENT_THEME_SAVE_DATA, info.category, info.isDefault ? info.clientID : null) == info.clientID;
	}
	#endregion
}
