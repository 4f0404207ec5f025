using System.Collections.Generic;
using Core.Utils;
using Evrario;
using Evrario.Market;
using LanneVik;
using UnityEngine;

namespace Core.XP
{
	/// <summary>
	/// The player's XP and level, and the items the levels unlock. Levels come from
	/// xpSystemSettings.xpLevelSettings; a level past the last entry takes the last entry.
	/// </summary>
	public class XPManager : MonoSingleton<XPManager>
	{
		#region constants
		private const string XP_SAVE_KEY = "xp_current";
		private const string LEVEL_SAVE_KEY = "xp_level";
		#endregion

		#region public methods
		public int GetLevel()
		{
			return SaveDataManager.GetInt(LEVEL_SAVE_KEY, 1);
		}

		/// <summary>
		/// The XP gathered in the current level.
		/// </summary>
		public int GetXP()
		{
			return SaveDataManager.GetInt(XP_SAVE_KEY, 0);
		}

		public int GetXPRequiredToLevelUp()
		{
			return Mathf.Max(GetXPToComplete(GetLevel()) - GetXP(), 0);
		}

		/// <summary>
		/// Levels up each time the XP reaches the level's xpToComplete. The XP over it is kept only
		/// with giveRemainingXpAfterLevelUp.
		/// </summary>
		public void GiveXP(int xp)
		{
			GameSettings.XPSystemSettings settings = GetSettings();
			int level = GetLevel();
			int total = GetXP() + xp;
			int toComplete = GetXPToComplete(level);
			while (toComplete > 0 && total >= toComplete)
			{
				level++;
				total = settings.giveRemainingXpAfterLevelUp ? total - toComplete : 0;
				toComplete = GetXPToComplete(level);
			}

			SaveDataManager.SetInt(LEVEL_SAVE_KEY, level);
			SaveDataManager.SetInt(XP_SAVE_KEY, total);
		}

		public bool WillLevelUp(int xp)
		{
			return xp >= GetXPRequiredToLevelUp();
		}

		/// <summary>
		/// Owned items and the theme's default items are unlocked.
		/// </summary>
		public bool HasUnlockedThisItem(InventoryItem item)
		{
			InventoryItemAccessor info = InventoryItemThemeManager.Instance.GetItemInformation(item);
			return (info != null && info.isDefault) || InventoryItemManager.Instance.GetPlayerOwnsInventoryItem(item);
		}

		public InventoryItem CalculateItemToUnlock()
		{
			return CalculateItemToUnlock(string.Empty, false);
		}

		/// <summary>
		/// A locked item: the level's unlockClientIDOverride if still locked (not on a reroll), else a
		/// random one of the category the level's categoryChance rolls (any category when it has
		/// none). A reroll never gives oldClientID again. Null when nothing is left.
		/// </summary>
		public InventoryItem CalculateItemToUnlock(string oldClientID, bool reroll)
		{
			List<InventoryItem> items = GetItemsToUnlock();
			if (reroll)
			{
				items.RemoveAll(i => i.clientID == oldClientID);
			}
			if (items.Count == 0)
			{
				return null;
			}

			GameSettings.XPLevelSettings levelSettings = GetLevelSettings(GetLevel());
			if (levelSettings != null)
			{
				InventoryItem overrideItem = items.Find(i => i.clientID == levelSettings.unlockClientIDOverride);
				if (!reroll && overrideItem != null)
				{
					return overrideItem;
				}

				string category = RollCategory(levelSettings.categoryChance);
				List<InventoryItem> inCategory = items.FindAll(i => InventoryItemThemeManager.Instance.GetItemInformation(i).category == category);
				if (inCategory.Count > 0)
				{
					items = inCategory;
				}
			}

			return items[Random.Range(0, items.Count)];
		}

		public int NumberOfItemsLeftToUnlock()
		{
			return GetItemsToUnlock().Count;
		}
		#endregion

		#region private methods
		private GameSettings.XPSystemSettings GetSettings()
		{
			return GameSettingsManager.Instance.GetGameSettings().xpSystemSettings;
		}

		private GameSettings.XPLevelSettings GetLevelSettings(int level)
		{
			GameSettings.XPLevelSettings[] levels = GetSettings().xpLevelSettings;
			if (levels == null || levels.Length == 0)
			{
				return null;
			}
			return System.Array.Find(levels, l => l.levelNumber == level) ?? levels[levels.Length - 1];
		}

		private int GetXPToComplete(int level)
		{
			GameSettings.XPLevelSettings levelSettings = GetLevelSettings(level);
			return levelSettings == null ? 0 : levelSettings.xpToComplete;
		}

		/// <summary>
		/// Percentages are whole numbers; a roll past their sum picks no category.
		/// </summary>
		private string RollCategory(GameSettings.CategoryChance[] chances)
		{
			int roll = Random.Range(0, 100);
			for (int i = 0; chances != null && i < chances.Length; i++)
			{
				roll -= chances[i].percentage;
				if (roll < 0)
				{
					return chances[i].category;
				}
			}
			return null;
		}

		/// <summary>
		/// Catalogue items with theme art, outside the excluded groups, not unlocked yet.
		/// </summary>
		private List<InventoryItem> GetItemsToUnlock()
		{
			List<InventoryItem> items = new List<InventoryItem>();
			List<InventoryItem> catalogue = InventoryItemManager.Instance.GetInventoryItems();
			string[] excludedGroups = GetSettings().groupIDsToExcludeFromRewardSequence ?? new string[0];
			for (int i = 0; catalogue != null && i < catalogue.Count; i++)
			{
				InventoryItem item = catalogue[i];
				if (System.Array.IndexOf(excludedGroups, item.groupId) < 0 &&
					InventoryItemThemeManager.Instance.GetItemInformation(item) != null && !HasUnlockedThisItem(item))
				{
					items.Add(item);
				}
			}
			return items;
		}
		#endregion
	}
}
