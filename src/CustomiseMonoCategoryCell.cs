/*
 * Shows a row of item cells for a slice of an inventory list, starting at a given index. The cells
 * and one placeholder image object per slot are created on the first Init and reused afterwards.
 * Each call shows, in every slot, either a configured item cell or its placeholder, depending on
 * whether the list has an item at that position.
 */
using System.Collections.Generic;
using LanneVik;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

public class CustomiseMonoCategoryCell : TableViewCell
{
    [SerializeField]
    private InventoryItemCellBase m_cellModel;
    [SerializeField]
    private Transform m_container;

    private InventoryItemCellBase[] m_itemCells;

    // FTUE scroll item fix
    private GameObject[] m_dummy;
    [SerializeField]
    private Color m_dummyColor;

    public void Init(int firstIndex, int nCells, List<InventoryItem> inventoryItems)
    {
        // The arrays are sized by the first call's nCells, so later calls must pass an nCells no
        // larger than that.
        if (m_itemCells == null)
        {
            m_itemCells = new InventoryItemCellBase[nCells];
            m_dummy = new GameObject[nCells];
            for (int i = 0; i < nCells; i++)
            {
                m_itemCells[i] = Instantiate(m_cellModel, m_container);
                m_dummy[i] = new GameObject();
                m_dummy[i].AddComponent<Image>().color = m_dummyColor;
                m_dummy[i].name = "DummyObject";
                m_dummy[i].transform.parent = m_container;
            }
        }

        bool watchVideoToEquip = Core.Utils.MonoSingleton<Evrario.GameSettingsManager>.Instance.GetGameSettings().xpSystemSettings.watchVideoToEquip;

        for (int i = 0; i < nCells; ++i)
        {
            int index = firstIndex + i;
            // For example, with firstIndex 6, nCells 3 and 7 items, slot 0 shows item 6 and slots
            // 1 and 2 show placeholders.
            if (index < inventoryItems.Count)
            {
                m_itemCells[i].gameObject.SetActive(true);
                m_dummy[i].SetActive(false);
                m_itemCells[i].Config(inventoryItems[index], watchVideoToEquip);
            }
            else
            {
                m_itemCells[i].gameObject.SetActive(false);
                m_dummy[i].SetActive(true);
            }
        }
    }
}
