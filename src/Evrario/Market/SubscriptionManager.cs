namespace Evrario.Market
{
    using UnityEngine;
    using Core.Utils;
    using LanneVik;

    /// <summary>
    /// Subscription manager.
    /// 
    /// Decides from the game settings' subscriptionSettings and the boot count whether the boot's
    /// full screen subscription pop up shows. Nothing shows while subscriptions are off in the
    /// settings, or once the player has a subscription.
    /// </summary>
    public class SubscriptionManager : MonoSingleton<SubscriptionManager>
    {
        #region Private Variables

        private const string FULL_SCREEN_POPUP_PATH = "Prefabs/Popups/SubscriptionPopup";
        private const string LAST_SHOWN_BOOT_KEY = "subscription_popup_last_shown_boot";

        #endregion

        #region Implementation

        /// <summary>
        /// Shows the full screen subscription pop up if this boot is one to show it on.
        /// </summary>
        public void TryShowFullScreenPopUp()
        {
            if (!ShouldShowFullScreenPopUp())
            {
                return;
            }

            SaveDataManager.SetInt(LAST_SHOWN_BOOT_KEY, MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots());
            PopupBase.ShowPopup<PopupBase>(FULL_SCREEN_POPUP_PATH, null);
        }

        /// <summary>
        /// True when subscriptions are on for this platform, the player has none, and the boot count
        /// has reached showBootFullScreenPopUpAfterXBoots and then every showBootFullScreenPopUpEveryYBoots
        /// boots (once only when that is 0).
        /// </summary>
        private bool ShouldShowFullScreenPopUp()
        {
            GameSettings.SubscriptionSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().subscriptionSettings;
            if (settings == null || !settings.subscriptionEnabled || settings.fullScreenSettings == null)
            {
                return false;
            }

            bool platformEnabled = Application.platform == RuntimePlatform.Android ? settings.subscriptionEnabledAndroid : settings.subscriptionEnabledIOS;
            if (!platformEnabled)
            {
                return false;
            }

            if (MonoSingleton<ProductManager>.Instance.HasPurchasedSubscription())
            {
                return false;
            }

            int boots = MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots();
            int firstBoot = settings.fullScreenSettings.showBootFullScreenPopUpAfterXBoots;
            int everyBoots = settings.fullScreenSettings.showBootFullScreenPopUpEveryYBoots;

            if (boots < firstBoot || SaveDataManager.GetInt(LAST_SHOWN_BOOT_KEY, 0) == boots)
            {
                return false;
            }

            if (everyBoots <= 0)
            {
                return boots == firstBoot;
            }

            return (boots - firstBoot) % everyBoots == 0;
        }

        #endregion
    }
}
