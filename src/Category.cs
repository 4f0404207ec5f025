/*
 * Builds one titled, horizontally scrolling row of inventory item cells. Config sorts the items so
 * unlocked ones come first, creates a cell for each item that has theme information, sizes the
 * grid to fit those cells and scrolls back to the start. Config must run before Refresh, which
 * walks the cell list that Config creates.
 */
using System.Collections.Generic;
using Core.Utils;
using Evrario;
using LanneVik;
using UnityEngine;
using UnityEngine.UI;

public class Category : BaseBehaviour
{
    [SerializeField] private GameObject m_itemCellGO = null;
    [SerializeField] private GridLayoutGroup m_grid = null;
    [SerializeField] private Text m_title = null;
    [SerializeField] private ScrollRect m_scrollview = null;

    private List<InventoryItemCell> m_cells = null;
    private List<InventoryItem> m_items = null;
    private ScrollRect m_parentScroll = null;

    public void Config(List<InventoryItem> items, string title, ScrollRect scroll)
    {
        m_items = items;
        // Sorts the caller's list in place, so the caller sees the new order.
        m_items.Sort(SortItems);

        m_parentScroll = scroll;
        m_title.text = title;

        // Cells from earlier Config calls are kept, and new cells are appended after them.
        if (m_cells == null)
        {
            m_cells = new List<InventoryItemCell>();
        }

        float xSize = 0;
        for (int i = 0; i < items.Count; ++i)
        {
            InventoryItemAccessor accessor = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(items[i]);
            if (accessor)
            {
                bool watchVideoToEquip = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().xpSystemSettings.watchVideoToEquip;

                GameObject cellObject = Instantiate(m_itemCellGO, m_grid.transform);
                InventoryItemCell cell = cellObject.GetComponent<InventoryItemCell>();
                cell.Config(items[i], m_parentScroll, m_scrollview, watchVideoToEquip);
                xSize += (m_grid.cellSize.x + m_grid.spacing.x);

                m_cells.Add(cell);
            }
        }
        // Every cell adds a width plus one gap, so the trailing gap is removed. For example, 3
        // cells of width 100 with spacing 10 give 3*110-10 = 320.
        xSize -= m_grid.spacing.x;
        ResizeRectTransform(xSize, m_grid.cellSize.y);

        ResetScrollView();
    }

    private void ResizeRectTransform(float x, float y)
    {
        RectTransform rect = m_grid.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(x, y);
    }

    public void Refresh()
    {
        for (int i = 0; i < m_cells.Count; ++i)
        {
            m_cells[i].Refresh();
        }
    }

    private void ResetScrollView()
    {
        m_scrollview.horizontalNormalizedPosition = 0;
    }

    private static int SortItems(InventoryItem p1, InventoryItem p2)
    {
        // Compares p2 with p1, so true (unlocked) sorts before false. List.Sort is unstable, so
        // order within each group is not kept.
        return MonoSingleton<Core.XP.XPManager>.Instance.HasUnlockedThisItem(p2).CompareTo(MonoSingleton<Core.XP.XPManager>.Instance.HasUnlockedThisItem(p1));
    }
}
