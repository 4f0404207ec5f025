using Core.Utils;

/// <summary>
/// The cross promotion interstitial popup. The boot names the locations its ads come from; no job
/// shows it, so nothing keeps them.
/// </summary>
public class CrossPromotionInterstitialPopup : PopupBase
{
	public static void ConfigureCrossPromotionAds(string interstitialLocation, string bootInterstitialLocation)
	{
	}
}
