using Core.Utils;
using LanneVik;

namespace Core.XP
{
	/// <summary>
	/// The player's XP and level, and the items the levels unlock.
	/// </summary>
	public class XPManager : MonoSingleton<XPManager>
	{
		public int GetLevel()
		{
			return 0;
		}

		public int GetXPRequiredToLevelUp()
		{
			return 0;
		}

		public void GiveXP(int xp)
		{
		}

		public bool WillLevelUp(int xp)
		{
			return false;
		}

		public bool HasUnlockedThisItem(InventoryItem item)
		{
			return false;
		}

		public InventoryItem CalculateItemToUnlock()
		{
			return null;
		}

		public InventoryItem CalculateItemToUnlock(string oldClientID, bool reroll)
		{
			return null;
		}

		public int NumberOfItemsLeftToUnlock()
		{
			return 0;
		}
	}
}
