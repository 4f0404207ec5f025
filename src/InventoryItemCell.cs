/*
 * An inventory item cell placed inside two nested scroll views. It passes each begin-drag, drag,
 * end-drag and scroll event on to both of them, so a gesture that starts on the cell still moves
 * the lists around it. Config stores the two ScrollRect references that these handlers use, so it
 * must run before any pointer event arrives.
 */
using LanneVik;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemCell : InventoryItemCellBase, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    private ScrollRect m_parentScroll;
    private ScrollRect m_grandparentScroll;

    public void Config(InventoryItem item, ScrollRect grandparent, ScrollRect parent, bool watchVideoToEquip = false)
    {
        m_parentScroll = parent;
        m_grandparentScroll = grandparent;
        // The item and the video flag go on to the base cell's Config after the scroll references
        // are stored.
        base.Config(item, watchVideoToEquip);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_parentScroll.OnBeginDrag(eventData);
        m_grandparentScroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_parentScroll.OnDrag(eventData);
        m_grandparentScroll.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_parentScroll.OnEndDrag(eventData);
        m_grandparentScroll.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData data)
    {
        m_parentScroll.OnScroll(data);
        m_grandparentScroll.OnScroll(data);
    }
}
