using Core.Utils;

/// <summary>
/// The cross promotion interstitial popup. ConfigureCrossPromotionAds names the locations its ads
/// come from: one for interstitials during play, one for the interstitial at boot.
/// </summary>
public class CrossPromotionInterstitialPopup : PopupBase
{
	private static string s_interstitialLocation;
	private static string s_bootInterstitialLocation;

	public static void ConfigureCrossPromotionAds(string interstitialLocation, string bootInterstitialLocation)
	{
		s_interstitialLocation = interstitialLocation;
		s_bootInterstitialLocation = bootInterstitialLocation;
	}
}
