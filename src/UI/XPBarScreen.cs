/*
 * Screen that creates an XP bar on the shared canvas and mirrors its own enable, disable and
 * destroy onto that bar. A stored hidden flag carries visibility requests across enable cycles,
 * including calls made before the bar exists.
 */
using Core.Utils;
using Evrario;
using LanneVik;
using UnityEngine;

namespace UI
{
    public class XPBarScreen : Screen
    {

        /// <summary>
        /// Prefab used at Start. Changing it later through SetXPBar does not replace a bar already
        /// created.
        /// </summary>
        [SerializeField]
        private XPBar m_XPBar;

        protected XPBar m_XPBarInstance;
        private bool   m_xpBarIsHidden;

        /// <summary>
        /// The bar exists only when the XP system is on and a prefab is set. Otherwise
        /// m_XPBarInstance stays null and the other methods do nothing. It is parented to the shared
        /// canvas rather than this screen, so this screen destroys and toggles it itself.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            var gameSettings  = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
            var xpSystemSettings = gameSettings.xpSystemSettings;

            if (xpSystemSettings.xpSystemOn)
            {
                var canvas = MonoSingleton<ScreenManager>.Instance.GetCanvas();
                if (m_XPBar != null)
                {
                    m_XPBarInstance = Instantiate(m_XPBar, canvas.transform);
                    // On first activation OnEnable runs before Start, while the instance is still
                    // null, so any earlier HideXPBar call is applied here.
                    m_XPBarInstance.gameObject.SetActive(!m_xpBarIsHidden);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_XPBarInstance != null && m_XPBarInstance.gameObject != null)
            {
                Destroy(m_XPBarInstance.gameObject);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (m_XPBarInstance != null)
            {
                m_XPBarInstance.gameObject.SetActive(false);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (m_XPBarInstance != null)
            {
                m_XPBarInstance.gameObject.SetActive(!m_xpBarIsHidden);
                // The bar's values are refreshed each time the screen is re-enabled.
                m_XPBarInstance.SetValues();
            }
        }

        public void HideXPBar(bool isHidden)
        {
            if (m_XPBarInstance != null)
            {
                m_XPBarInstance.gameObject.SetActive(!isHidden);
            }

            // Stored even when there is no instance, so Start and later OnEnable calls honour it.
            m_xpBarIsHidden = isHidden;
        }

        public void ShowXPBarOnTop()
        {
            if (m_XPBarInstance != null)
            {
                var parent = m_XPBarInstance.gameObject.transform.parent;
                // An index past the end places the bar last among its siblings, so it draws above
                // the other canvas children.
                m_XPBarInstance.gameObject.transform.SetSiblingIndex(parent.childCount + 1);

                m_XPBarInstance.SetInitBar();
            }
        }

        public void SetXPBar(XPBar bar)
        {
            m_XPBar = bar;
        }
    }
}
