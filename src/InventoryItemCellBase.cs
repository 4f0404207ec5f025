using Core.XP;
using LanneVik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell showing one inventory item in the customise screens: its image, and whether it is
/// locked, equipped, or to be equipped through a video.
/// </summary>
public class InventoryItemCellBase : MonoBehaviour
{
	[SerializeField]
	protected Image m_image;
	[SerializeField]
	protected GameObject m_lockedObject;
	[SerializeField]
	protected GameObject m_equippedObject;
	[SerializeField]
	protected GameObject m_videoIcon;

	protected InventoryItem m_item;
	protected bool m_watchVideoToEquip;

	public void Config(InventoryItem item, bool watchVideoToEquip = false)
	{
		m_item = item;
		m_watchVideoToEquip = watchVideoToEquip;

		InventoryItemAccessor info = InventoryItemThemeManager.Instance.GetItemInformation(item);
		if (info != null)
		{
			m_image.sprite = info.displayImage;
		}
		Refresh();
	}

	/// <summary>
	/// Shows the item's current lock and equip state.
	/// </summary>
	public void Refresh()
	{
		bool unlocked = XPManager.Instance.HasUnlockedThisItem(m_item);
		bool equipped = unlocked && InventoryItemThemeManager.Instance.IsEquipped(m_item);
		m_lockedObject.SetActive(!unlocked);
		m_equippedObject.SetActive(equipped);
		m_videoIcon.SetActive(m_watchVideoToEquip && unlocked && !equipped);
	}
}
