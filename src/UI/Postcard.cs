using System;

namespace UI
{
    /// <summary>
    /// Callback receives the card's URL and the pressed button ID, or null when closed through
    /// OnContinuePressed.
    /// </summary>
    public class Postcard : Core.AssetDownload.DownloadedAsset
    {
        const string CONTINUE_BUTTON_ID = "CONTINUE";

        Action<String, String> m_closedCallback;
        String m_url;

        public void OnContinuePressed()
        {
            // Postcard closed, call the callback and handle in the postcard manager
            Destroy(this.gameObject);
            if (m_closedCallback != null)
            {
                m_closedCallback(m_url, null);
            }
        }

        public void OnButtonPressed(String buttonID)
        {
            // Only the CONTINUE button closes the card. Other buttons leave it open but still
            // report their ID.
            if (String.Compare(buttonID, CONTINUE_BUTTON_ID) == 0)
            {
                // Continue postcards will close once pressed
                Destroy(this.gameObject);
            }
            // Postcard closed, call the callback and handle in the postcard manager
            if (m_closedCallback != null)
            {
                m_closedCallback(m_url, buttonID);
            }
        }

        /// <summary>
        /// Must be called after instantiation. Without a callback, closing notifies nobody.
        /// </summary>
        public void Init(String url, Action<String, String> closedCallback = null)
        {
            m_closedCallback = closedCallback;
            m_url = url;
        }
    }
}
