/*
 * Offers a button that lets the player watch a rewarded ad to finish the current level.
 * TryShowButton, also run by Config, shows the button only when an ad is ready, the device is
 * online and the pending XP leaves the player just short of a level. OnPressed plays a sound, logs
 * analytics and requests the ad. Only a finished video awards XP, runs the stored callback and
 * hides the button.
 */
using System;
using UnityEngine;
using Core.Analytics;
using Core.Ads;
using Core.Audio;
using Core.Utils;
using Core.XP;
using Evrario;
using LanneVik;

namespace UI
{
    public class FillXPBarButton : BaseBehaviour
    {
        public const string LOCATION_FILL_UP = "fill_xp";
        public const string AUDIO_FILL_XP = "fill_xp";

        [SerializeField]
        private GameObject m_button;

        Action m_videoCallback;

        /// <summary>
        /// The callback is stored after the visibility check and is run only from AwardXP, after a
        /// finished video.
        /// </summary>
        public void Config(int xpToGive, Action callBack = null)
        {
            TryShowButton(xpToGive);
            m_videoCallback = callBack;

        }

        public void OnPressed()
        {
            AudioManager.Instance.PlayOneShot(AUDIO_FILL_XP);

            SendPressedAnalytics();

            // Results other than Finished and FailedNoInternet do nothing, so the button stays
            // visible and can be pressed again.
            AdsManager.Instance.ShowUserRequestedAd((result) =>
            {
                switch (result)
                {
                    case AdsManager.VideoResult.Finished:
                        AwardXP();
                        break;

                    case AdsManager.VideoResult.FailedNoInternet:
                        Core.Utils.PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
                        break;
                }

            }, LOCATION_FILL_UP);
        }

        private void AwardXP()
        {
            // Gives whatever is needed to level up when the video ends, not the xpToGive passed to
            // Config.
            int xpToAward = XPManager.Instance.GetXPRequiredToLevelUp();
            XPManager.Instance.GiveXP(xpToAward);

            if(m_videoCallback != null)
            {
                m_videoCallback();
            }

            m_button.SetActive(false);
        }

        private void SendDisplayedAnalytics()
        {
            Dispatcher.SendEvent("video_to_level_up_offered");
        }

        private void SendPressedAnalytics()
        {
            Dispatcher.SendEvent("video_to_level_up_accepted");
        }

        public void TryShowButton(int xpToGive)
        {
            var gameSettings = GameSettingsManager.Instance.GetGameSettings();
            int xpToLevel = XPManager.Instance.GetXPRequiredToLevelUp();
            int minRangeForButton = gameSettings.xpSystemSettings.videoForLevelUpXPRange;
            bool willLevelUp = XPManager.Instance.WillLevelUp( xpToGive );
            bool adReady = AdsManager.Instance.CanShowUserRequestedAd( LOCATION_FILL_UP );
            // The XP still missing after the pending gain, floored at 0, must be under the
            // setting. With 100 to level, 80 pending and a range of 30, 20 < 30, so it qualifies.
            bool meetsRange = minRangeForButton > Mathf.Clamp( xpToLevel - xpToGive, 0, float.MaxValue );
            bool internetAvailable = Application.internetReachability != NetworkReachability.NotReachable;

            // All four must hold, so the button appears only for players who fall just short of a
            // level, not for those who reach it anyway.
            if (adReady && meetsRange && internetAvailable && !willLevelUp)
            {
                m_button.SetActive(true);
                // The offered event fires each time the button is shown, so repeated calls log it
                // repeatedly.
                SendDisplayedAnalytics();
            }
            else
            {
                m_button.SetActive(false);
            }
        }
    }
}
