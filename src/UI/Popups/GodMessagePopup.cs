/*
 * Popup whose two serialized text fields are filled in one call from a title and a body string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
    public class GodMessagePopup : Core.Utils.PopupBase
    {
        public const string PREFAB_NAME = "Prefabs/Popups/GodMessagePopup";

        [SerializeField]
        private Text m_title;
        [SerializeField]
        private Text m_body;

        public void Init(string title, string body)
        {
            // Both Text references are expected to be set on the prefab.
            m_title.text = title;
            m_body.text = body;
        }
    }
}
