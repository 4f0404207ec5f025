/*
 * Adapts an ad SDK reached through ADHelper to the AdsProviderBase event model. Show and load
 * requests go out through ADHelper, and the SDK calls back into the On methods below, which raise
 * the matching base-class events. Interstitial and rewarded ads are cached again after each
 * failure, dismissal or reward, so another ad is requested as soon as one is used up. Playable and
 * rewarded videos share the same rewarded ad, and m_showingPlayable, set just before showing,
 * decides which family of events the callbacks raise.
 */
using UnityEngine;

namespace Core.Ads {
	public class AdsProviderIronSource : AdsProviderBase, ADInterface
	{
		/// <summary>
		/// Set while the rewarded video on screen was asked for as a playable, so the SDK's rewarded
		/// callbacks raise the playable events.
		/// </summary>
		private bool m_showingPlayable;

		/// <summary>
		/// parentObject is not used; only this provider is passed to ADHelper.Init.
		/// </summary>
		public override void Init (GameObject parentObject) {
			ADHelper.Init(this);
		}

		/// <summary>
		/// Caching only when nothing is ready avoids asking for a second interstitial.
		/// </summary>
		public override void LoadInterstitial () {
			if (!IsInterstitialReady()) {
				ADHelper.Cache("Interstitial");
			}
		}

		public override bool IsInterstitialReady () {
			return ADHelper.HasInterstitial();
		}

		/// <summary>
		/// When no interstitial is ready, nothing is shown and no event is raised.
		/// </summary>
		public override void ShowInterstitial (string location) {
			if (IsInterstitialReady()) {
				ADHelper.ShowInterstitial(location);
			} 
		}

		/// <summary>
		/// location is ignored: one shared rewarded check also answers for playables.
		/// </summary>
		public override bool IsRewardedVideoAvailable (string location) {
			return ADHelper.HasRewardedVideo();
		}

		public override void ShowRewardedVideo (string location) {
			m_showingPlayable = false;
			ADHelper.ShowRewardedVideo (location);
		}

		/// <summary>
		/// The flag stays true until the next ShowRewardedVideo, so the later display, reward and
		/// close callbacks raise playable events.
		/// </summary>
		public override void ShowPlayableVideo (string location) {
			m_showingPlayable = true;
			ADHelper.ShowRewardedVideo (location);
		}

		public override void LoadBanner () {
			ADHelper.ShowBanner (false);
		}

		public override void DestroyBanner () {
			ADHelper.HideBanner (false);

		}

		/// <summary>
		/// Only rewarded ads are cached at start-up, and only after a successful init;
		/// interstitials wait for LoadInterstitial.
		/// </summary>
		public void OnSdkInitialized(bool isSucc, string msg){
			if (isSucc) {
				ADHelper.Cache("Rewarded");
			}
		}

		//========================== callbacks ================

		public void OnBannerAdLoaded(string adUnitId){
			OnBannerAdLoaded ();
		}
		public void OnBannerAdFailed(string adUnitId, string err){
			OnBannerAdLoadFailed (err);
		}

		public void OnInterstitialLoaded(string adUnitId){
			OnInterstitialAdReady ();
		}
		public void OnInterstitialDisplayed(string adUnitId){
			OnInterstitialAdShowSucceeded ();
			OnInterstitialAdOpened ();
		}
		public void OnInterstitialFailed(string adUnitId, string err){
			ADHelper.Cache("Interstitial");
			OnInterstitialAdLoadFailed (err);
		}
		public void OnInterstitialFailedToDisplay(string adUnitId, string err){
			ADHelper.Cache("Interstitial");
			OnInterstitialAdShowFailed(err);
		}
		public void OnInterstitialDismissed(string adUnitId){
			ADHelper.Cache("Interstitial");
			OnInterstitialAdClosed (adUnitId);
		}

		/// <summary>
		/// Not forwarded; readiness is read from HasRewardedVideo instead.
		/// </summary>
		public void OnRewardedAdLoaded(string adUnitId){

		}
		public void OnRewardedAdDisplayed(string adUnitId){
			if (m_showingPlayable) OnPlayableVideoAdStarted (); else OnRewardedVideoAdOpened ();
		}
		public void OnRewardedAdFailed(string adUnitId, string err){
			ADHelper.Cache("Rewarded");
		}
		public void OnRewardedAdFailedToDisplay(string adUnitId, string err){
			// The callback gives only a message, so 0 is passed as the error code.
			if (m_showingPlayable) OnPlayableVideoAdShowFailed (0, err); else OnRewardedVideoAdShowFailed (0, err);
			ADHelper.Cache("Rewarded");
		}
		public void OnRewardedAdReceived(string adUnitId){
			Debug.Log ("OnRewardedAdReceived...");
			// The reward is raised with null.
			if (m_showingPlayable) OnPlayableVideoAdRewarded (null); else OnRewardedVideoAdRewarded (null);
			ADHelper.Cache ("Rewarded");
		}
		public void OnRewardedAdClosed(string adUnitId){
			if (m_showingPlayable) OnPlayableVideoAdClosed (); else OnRewardedVideoAdClosed ();
			ADHelper.Cache("Rewarded");
		}
		public void OnRewardedAdComplete(string adUnitId){
			// already handled by OnReceived
			Debug.Log ("OnRewardedAdComplete...");
		}

	}
}
