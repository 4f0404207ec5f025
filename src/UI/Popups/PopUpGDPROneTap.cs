/*
 * Runs a first-launch consent popup with two toggles, one for the privacy policy and one for data
 * sharing, and a set of pages chosen by a small state machine. Toggle callbacks update the agreed
 * flags and which buttons can be used. Button handlers move the state between the opening page,
 * the learn-more page and two are-you-sure stages, or show a separate information-sharing page.
 * The handlers that end the flow go through OnAgreePressed, which saves the consent for the
 * current data version, reports it to the server and then calls ClosePopup. ClosePopup notifies
 * the caller, reports the policy toggle and, if the sharing toggle was touched, raises a change
 * event.
 */
using System.Collections.Generic;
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
    public class PopUpGDPROneTap : Core.Utils.PopupBase
    {
        /// <summary>
        /// Each value's integer doubles as the index of its page in m_pages, because ConfigPages
        /// compares the two directly.
        /// </summary>
        private enum State
        {
            OPENING_PAGE,           // 0
            LEARN_MORE_PAGE,        // 1
            ARE_YOU_SURE_STAGE_1,   // 2
            ARE_YOU_SURE_STAGE_2    // 3
        }

        const string ANALYTIC_THANKS_FOR_DOWNLOADING = "thanks_downloading";
        const string ANALYTIC_AWESOME = "awesome";
        const string ANALYTIC_CONSENT = "consent";
        const string ANALYTIC_NO_GDPR = "no_gdpr";

        public const string PREFAB_NAME = "Prefabs/Popups/PopUpGDPROneTap";

        const string ANIM_TOGGLEOFF = "ToggleOff";
        const string ANIM_TOGGLEON = "ToggleOn";
        const string ANIM_ON = "On";
        const string ANIM_OFF = "Off";

        [SerializeField] GDPRData m_dataLearnMore;
        [SerializeField] Text m_title;
        [SerializeField] GameObject[] m_pages;

        [Header("Page One")]
        [SerializeField] GDPRToggleBox m_policyToggle;
        [SerializeField] GDPRToggleBox m_gdprToggle;
        [SerializeField] Button m_letsGoButton;
        [SerializeField] Button m_learnMoreButton;

        [Header("Information Sharing Page")]
        [SerializeField] GameObject m_infoSharingPage;
        [SerializeField] GDPRToggleBox m_infoSettingsToggle;

        private FenvaDex.GDPRServer m_server;
        private State m_currentState;
        private bool m_policyAgreed;
        private bool m_gdprAgreed;
        /// <summary>
        /// Set once the information-sharing toggle is pressed in either direction and never reset
        /// here; it makes ClosePopup raise the consent-changed event.
        /// </summary>
        private bool m_statusChanged;

        private List<GameObject> m_text = new List<GameObject>();

        /// <summary>
        /// Both toggles start off, so both action buttons start disabled, and ConfigPages(false)
        /// shows only the opening page at index 0.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_server = new FenvaDex.GDPRServer(this);
            m_currentState = State.OPENING_PAGE;

            m_policyToggle.Config(false, TextManager.Get("GDPR.OneTapPolicyToggleDesc"), OnPolicyTogglePressed);
            m_gdprToggle.Config(false, TextManager.Get("GDPR.OneTapGDPRToggleDesc"), OnGDPRTogglePressed);

            m_learnMoreButton.interactable = false;
            m_letsGoButton.interactable = false;

            ConfigPages(false);
        }

        private void OnPolicyTogglePressed(bool status)
        {
            m_policyAgreed = status;
            // The learn-more button follows the policy toggle alone, while the lets-go button
            // needs both toggles.
            m_learnMoreButton.interactable = status;
            ConfigLetsGoButton();
        }

        private void ConfigLetsGoButton()
        {
            // Enabled only when both flags are true; clearing either toggle disables it again.
            if (m_gdprAgreed && m_policyAgreed)
            {
                m_letsGoButton.interactable = true;
            }
            else
            {
                m_letsGoButton.interactable = false;
            }
        }

        private void OnGDPRTogglePressed(bool status)
        {
            m_gdprAgreed = status;
            ConfigLetsGoButton();
        }

        /// <summary>
        /// Sets the title by inserting the localised game name into the format string found under
        /// the data's title key, then raises the popup-displayed UI event.
        /// </summary>
        public void Configure()
        {
            // Configure text
            m_title.text = string.Format(TextManager.Get(m_dataLearnMore.titleKey), TextManager.Get("Generic.GameName"));

            GameSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();

            UIEvents.SendGDPRPopupDisplayed();
        }

        public void OnLinkPressed(string link)
        {
            // Opens URL's in the corresponding platform
            Application.OpenURL(link);
        }

        public void OnPrivacyPolicyPressed()
        {
            // The privacy policy link comes from the GDPR section of the game settings and is
            // opened through OnLinkPressed.
            GameSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
            string link = settings.gdpr.privacyPolicyLink;

            OnLinkPressed(link);
        }

        public void OnAgreeButtonPressed()
        {
            SendGDPRCompleteAnalytic(ANALYTIC_THANKS_FOR_DOWNLOADING);
            OnAgreePressed(true);
        }

        /// <summary>
        /// Stores the choice and its epoch-millisecond time under keys combined with the consent
        /// data version, so each version's answer is kept apart, writes the save data and sends the
        /// same values to the server. On agreement it also destroys the objects held in m_text and
        /// hides the lets-go button, and in both cases it ends by closing the popup.
        /// </summary>
        public void OnAgreePressed(bool agreed)
        {
            long currentTime = Date.GetEpochTimeMills();

            SaveDataManager.SetBool("agreed_", m_dataLearnMore.version, agreed);
            SaveDataManager.SetLong("time_agreed_", m_dataLearnMore.version, currentTime);
            MonoSingleton<SaveDataManager>.Instance.Save(false);

            m_server.UpdateGDPRAgreed(m_dataLearnMore.version, agreed, currentTime);

            if (agreed)
            {
                for (int i = 0; i < m_text.Count; i++)
                {
                    Destroy(m_text[i]);
                }

                string revokeConsentPromptKey;
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    revokeConsentPromptKey = m_dataLearnMore.revokeConsentIosKey;
                }
                else
                {
                    revokeConsentPromptKey = m_dataLearnMore.revokeConsentAndroidKey;
                }

                m_letsGoButton.gameObject.SetActive(false);
                GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
            }

            ClosePopup();
        }
        
        public void ClosePopup()
        {
            UIEvents.SendGDPRPopupClosed();

            if (m_callback != null)
            {
                // The callback receives OK whether the player agreed or refused.
                m_callback(POPUP_RESULT.OK);
            }

            // Save the current policy status
            long currentTime = Date.GetEpochTimeMills();
            // The privacy-policy answer is sent separately from the consent answer, under its own
            // policy version, each time ClosePopup runs.
            m_server.UpdatePrivacyPolicyAgreed(m_dataLearnMore.privacyPolicyVersion, m_policyToggle.GetStatus(), currentTime);
            
            if (m_statusChanged)
            {
                // The event carries 1 or 0 from the sharing toggle's current state.
                Dispatcher.SendEvent(Events.GDPR_CONSENT_GENERIC_CHANGED, "accepted_int", m_infoSettingsToggle.GetStatus() ? 1 : 0);
            }
            
            Close();
        }
        
        public void OnISupportThisPressed()
        {
            // Both toggles on counts as full consent and finishes at once. Otherwise the player is
            // sent to the first are-you-sure page with the title hidden. The count value of 2 or 1
            // tells the two outcomes apart.
            if (m_gdprAgreed && m_policyAgreed)
            {
                OnAgreePressed(true);

                // Send analytic event
                Dispatcher.SendEvent(Events.GDPR_AWESOME, "count", 2);
                SendGDPRCompleteAnalytic(ANALYTIC_AWESOME);
            }
            else
            {
                m_currentState = State.ARE_YOU_SURE_STAGE_1;
                ConfigPages(false);
                m_title.gameObject.SetActive(false);

                // Send analytic event
                Dispatcher.SendEvent(Events.GDPR_AWESOME, "count", 1);
            }
        }

        public void OnIUnderstandPressed()
        {
            // Declining takes two presses: stage 1 advances to stage 2, and stage 2 saves a
            // refusal and closes. In any other state nothing changes and the pages are just
            // refreshed.
            switch (m_currentState)
            {
                case State.ARE_YOU_SURE_STAGE_1:
                    m_currentState = State.ARE_YOU_SURE_STAGE_2;
                    break;
                case State.ARE_YOU_SURE_STAGE_2:
                    OnAgreePressed(false);
                    SendGDPRCompleteAnalytic(ANALYTIC_NO_GDPR);
                    break;
            }
            ConfigPages(false);
        }

        public void OnPrivacySettingsPressed()
        {
            ShowPrivacySettings();
        }

        /// <summary>
        /// Hides every page in m_pages and shows the separate information-sharing page without
        /// changing m_currentState, so the back handler can return to whichever page was active.
        /// The sharing toggle starts from the current data-sharing toggle.
        /// </summary>
        private void ShowPrivacySettings()
        {
            // Send analytic event
            Dispatcher.SendEvent(Events.GDPR_CONSENT_GENERIC);

            m_title.gameObject.SetActive(false);

            ConfigPages(true);
            m_infoSharingPage.SetActive(true);
            m_infoSettingsToggle.Config(m_gdprToggle.GetStatus(), TextManager.Get("GDPROneTap.InfoSettingsToggle"), OnPrivacyTogglePressed);
        }

        private void OnPrivacyTogglePressed(bool status)
        {
            // Only records that the toggle was touched; its value is read later through GetStatus.
            m_statusChanged = true;
        }

        public void OnFixMySettingsPressed()
        {
            ShowPrivacySettings();
        }

        public void OnSavedPressed()
        {
            // A set toggle saves agreement and closes; a cleared one hides the sharing page and
            // drops to the first are-you-sure stage.
            if (m_infoSettingsToggle.GetStatus())
            {
                OnAgreePressed(m_infoSettingsToggle.GetStatus());
                SendGDPRCompleteAnalytic(ANALYTIC_CONSENT);
            }
            else
            {
                m_infoSharingPage.SetActive(false);
                m_currentState = State.ARE_YOU_SURE_STAGE_1;
                ConfigPages(false);
                m_title.gameObject.SetActive(false);
            }
        }

        public void OnSettingsInfoBackPressed()
        {
            // The title is shown again only when returning to the learn-more page, since the state
            // was left unchanged when the sharing page opened.
            if (m_currentState == State.LEARN_MORE_PAGE)
            {
                m_title.gameObject.SetActive(true);
            }
            ConfigPages(false);
            m_infoSharingPage.SetActive(false);
        }

        /// <summary>
        /// Empty override, so the base back-press handling does not run for this popup.
        /// </summary>
        protected override void OnBackPressed()
        {
        }

        public void OnConfirmPressed()
        {
        }

        private void ConfigPages(bool hideOverride = false)
        {
            // With hideOverride set, every page is hidden. Otherwise only the page whose index
            // equals the state's integer is shown: ARE_YOU_SURE_STAGE_1 is 2, so m_pages[2] is
            // active and the rest are hidden.
            for (int i = 0; i < m_pages.Length; i++)
            {
                if (hideOverride)
                {
                    m_pages[i].SetActive(false);
                    continue;
                }
                m_pages[i].SetActive((int)m_currentState == i);
            }
        }

        public void OnLearnMorePressed()
        {
            // Only the opening page moves to learn-more, changing the title and sending the
            // analytic event; from other states the press just refreshes the pages.
            if (m_currentState == State.OPENING_PAGE)
            {
                m_currentState = State.LEARN_MORE_PAGE;
                m_title.text = string.Format(TextManager.Get("GDPR.OneTapLearnMoreTitle"), TextManager.Get("Generic.GameName"));
                Dispatcher.SendEvent(Events.GDPR_LEARN_MORE);
            }
            ConfigPages();
        }

        private void SendGDPRCompleteAnalytic(string location)
        {
            // The location value records which exit path completed the flow.
            Dispatcher.SendEvent(Events.GDPR_COMPLETE, "location", location);
        }
    }
} // namespace UI.Popups
