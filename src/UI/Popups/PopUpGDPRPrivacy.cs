/*
 * Shows a settings popup where the player can change an existing data-sharing consent, pausing the
 * game and muting audio while it is open. The toggle starts from the consent already given.
 * Confirming with it on saves agreement at once, while confirming with it off leads through two
 * are-you-sure pages before a refusal is saved. The private commit path saves the choice for the
 * current consent data version, reports it to the server and, if the toggle was used, raises a
 * change event. It then restores the saved time scale and volume and closes.
 */
using Core.GDPR;
using Core.Localisation;
using Core.Utils;
using Core.Analytics;
using Evrario;
using LanneVik;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
    public class PopUpGDPRPrivacy : PopupBase
    {
        /// <summary>
        /// Each value's integer doubles as the index of its page in m_pages.
        /// </summary>
        private enum State
        {
            MAIN_PAGE,              // 0
            ARE_YOU_SURE_STAGE_1,      // 1
            ARE_YOU_SURE_STAGE_2      // 2
        }

        public const string PREFAB_NAME = "Prefabs/Popups/PopUpGDPRPrivacy";

        [SerializeField] private Button m_confirmButton;
        [SerializeField] private GDPRToggleBox m_toggle;
        [SerializeField] private GameObject[] m_pages;

        private bool m_agreed;
        private FenvaDex.GDPRServer m_server;
        private State m_currentState;
        private bool m_statusChanged;

        // Additional audio silencing  to the normal popupbase pausing
        private float m_timeScaleWhenEntering;
        private float m_volumeWhenEntering;

        protected override void Awake()
        {
            base.Awake();

            // The entry values are kept so that the private OnConfrimPressed can put them back
            // just before Close.
            m_timeScaleWhenEntering = Time.timeScale;
            Time.timeScale = 0.0f;
            
            m_volumeWhenEntering = AudioListener.volume;
            AudioListener.volume = 0.0f;
            
            Dispatcher.SendEvent(Events.GDPR_CONSENT_SETTINGS);
            
            m_server = new FenvaDex.GDPRServer(this);
            m_agreed = MonoSingleton<GDPRManager>.Instance.HasGivenConsent();
            m_toggle.Config(m_agreed, TextManager.Get("GDPROneTap.InfoSettingsToggle"), OnTogglePressed);
            
            // Awake does not call ConfigPages, so the pages shown at first are the ones the prefab
            // has active.
            m_currentState = State.MAIN_PAGE;
        }

        private void OnTogglePressed(bool status)
        {
            m_agreed = status;
            // Set on any press, even if the toggle ends back at its starting value.
            m_statusChanged = true;
        }

        public void OnConfrimPressed()
        {
            // With the toggle on, agreement is saved and the popup closes; with it off, the first
            // are-you-sure page is shown.
            if (m_agreed)
            {
                OnConfrimPressed(true);
            }
            else
            {
                m_currentState = State.ARE_YOU_SURE_STAGE_1;
                ConfigPages();
            }
        }

        /// <summary>
        /// Takes the consent data from Bootstrap rather than from a serialized field, but writes
        /// the same version-keyed save entries and server update as the one-tap popup.
        /// </summary>
        private void OnConfrimPressed(bool agreed)
        {
            GDPRData data = MonoSingleton<Core.Bootstrap>.Instance.GetGDPRData();

            long currentTime = Date.GetEpochTimeMills();

            SaveDataManager.SetBool("agreed_", data.version, agreed);
            SaveDataManager.SetLong("time_agreed_", data.version, currentTime);
            MonoSingleton<SaveDataManager>.Instance.Save(false);

            m_server.UpdateGDPRAgreed(data.version, agreed, currentTime);

            if (m_statusChanged)
            {
                Dispatcher.SendEvent(Events.GDPR_CONSENT_SETTINGS_CHANGED, "accepted_int", m_agreed ? 1 : 0);
            }

            Time.timeScale = m_timeScaleWhenEntering;
            AudioListener.volume = m_volumeWhenEntering;
            Close();
        }

        private void ConfigPages(bool hideOverride = false)
        {
            for (int i = 0; i < m_pages.Length; i++)
            {
                // Only the page whose index matches the state is shown: ARE_YOU_SURE_STAGE_2 is 2,
                // so m_pages[2] is active and the others are hidden.
                m_pages[i].SetActive((int)m_currentState == i);
            }
        }

        public void OnFixMySettingsPressed()
        {
            // Returns from either are-you-sure page to the main page and leaves the toggle as it
            // is.
            m_currentState = State.MAIN_PAGE;
            ConfigPages();
        }

        public void OnIUnderStandPressed()
        {
            // Declining takes two presses: stage 1 advances to stage 2, and stage 2 saves a
            // refusal and closes. On the main page the press does nothing.
            switch (m_currentState)
            {
                case State.ARE_YOU_SURE_STAGE_1:
                    m_currentState = State.ARE_YOU_SURE_STAGE_2;
                    ConfigPages();
                    break;

                case State.ARE_YOU_SURE_STAGE_2:
                    OnConfrimPressed(false);
                    break;
            }
        }

        public void OnPrivacyPolicyPressed()
        {
            GameSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
            string link = settings.gdpr.privacyPolicyLink;

            OnLinkPressed(link);
        }

        public void OnLinkPressed(string link)
        {
            // Opens URL's in the corresponding platform
            Application.OpenURL(link);
        }
    } // class PopUpGDPRPrivacy
} // namespace UI.Popups
