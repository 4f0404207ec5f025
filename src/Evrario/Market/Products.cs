namespace Evrario.Market
{
    using UnityEngine;
    using Core.Utils;
    using LanneVik;

    /// <summary>
    /// Products. This class is where developers name the products the system needs to know
    /// (the no-ads product, the subscription product). A game can register its own through
    /// ProductManager.RegisterProducts.
    /// </summary>
    public class Products
    {
        /// <summary>
        /// Client id of the product that removes ads.
        /// </summary>
        public const string NO_ADS_CLIENT_ID = "no_ads";

        /// <summary>
        /// Gets the client id of the no-ads product.
        /// </summary>
        public virtual string GetNoAdsProduct()
        {
            return NO_ADS_CLIENT_ID;
        }

        /// <summary>
        /// Gets the subscription product id the game settings name for this platform.
        /// </summary>
        public virtual string GetSubscriptionProductID()
        {
            GameSettings.SubscriptionSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().subscriptionSettings;
            if (settings == null)
            {
                return string.Empty;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                return settings.androidProductID;
            }

            return settings.productID;
        }
    }
}
