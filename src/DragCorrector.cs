using UnityEngine;

public class DragCorrector : MonoBehaviour
{
    [SerializeField] public int m_baseTH = 10;
    [SerializeField] public int m_basePPI = 210;

    int m_dragTH;

    void Start()
    {
        // At 420 dpi, 10*420/210 = 20 px. If dpi is unknown (0), the base threshold is kept.
        m_dragTH = Screen.dpi > 0 ? m_baseTH * (int)Screen.dpi / m_basePPI : m_baseTH;

        var eventsys = UnityEngine.EventSystems.EventSystem.current;
        eventsys.pixelDragThreshold = m_dragTH;
    }
}
