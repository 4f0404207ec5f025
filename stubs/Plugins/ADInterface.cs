// Stand-in for the ad mediation SDK's listener interface (ADInterface): the callbacks the SDK's
// ADHelper calls on the game's ad provider (Core.Ads.AdsProviderIronSource implements it).

public interface ADInterface
{
	void OnSdkInitialized(bool isSucc, string msg);

	void OnBannerAdLoaded(string adUnitId);
	void OnBannerAdFailed(string adUnitId, string err);

	void OnInterstitialLoaded(string adUnitId);
	void OnInterstitialDisplayed(string adUnitId);
	void OnInterstitialFailed(string adUnitId, string err);
	void OnInterstitialFailedToDisplay(string adUnitId, string err);
	void OnInterstitialDismissed(string adUnitId);

	void OnRewardedAdLoaded(string adUnitId);
	void OnRewardedAdDisplayed(string adUnitId);
	void OnRewardedAdFailed(string adUnitId, string err);
	void OnRewardedAdFailedToDisplay(string adUnitId, string err);
	void OnRewardedAdReceived(string adUnitId);
	void OnRewardedAdClosed(string adUnitId);
	void OnRewardedAdComplete(string adUnitId);
}
