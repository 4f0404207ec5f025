/*
 * Base ad provider whose virtual methods do nothing and whose queries report every ad as ready,
 * available and uncapped, so a subclass overrides only what it supports. The static events are
 * shared by all instances: a subclass raises them through the public On... methods, and AdsManager
 * subscribes once in its Init and routes the results to callers. The Deal flags are write-only and
 * stored in protected fields for subclasses to read.
 */
using System;
using UnityEngine;

namespace Core.Ads
{
    public class AdsProviderBase
    {
        #region Events

        /// <summary>
        /// Static, so any provider instance raising an event reaches every subscriber, and
        /// subscriptions do not depend on which instance exists.
        /// </summary>
        public static event Action OnInterstitialAdReadyEvent;
        public static event Action<string> OnInterstitialAdLoadFailedEvent;
        public static event Action OnInterstitialAdShowSucceededEvent;
        public static event Action<string> OnInterstitialAdShowFailedEvent;
        public static event Action OnInterstitialAdClickedEvent;
        public static event Action OnInterstitialAdOpenedEvent;
        public static event Action<string> OnInterstitialAdClosedEvent;

        public static event Action OnBannerAdLoadedEvent;
        public static event Action<string> OnBannerAdLoadFailedEvent;
        public static event Action OnBannerAdClickedEvent;
        public static event Action OnBannerAdScreenPresentedEvent;
        public static event Action OnBannerAdScreenDismissedEvent;
        public static event Action OnBannerAdLeftApplicationEvent;

        /// <summary>
        /// Rewarded and closed may be raised in either order; AdsManager reconciles the two.
        /// </summary>
        public static event Action OnRewardedVideoAdOpenedEvent;
        public static event Action<AdPlacement> OnRewardedVideoAdRewardedEvent; 
        public static event Action<bool> OnRewardedVideoAvailabilityChangedEvent;
        public static event Action OnRewardedVideoAdClosedEvent;
        public static event Action OnRewardedVideoAdStartedEvent;
        public static event Action OnRewardedVideoAdEndedEvent;
        public static event Action<int, string> OnRewardedVideoAdShowFailedEvent;
        public static event Action<AdPlacement> OnRewardedVideoAdClickedEvent;
        
        /// <summary>
        /// The playable reward must be raised before the close for AdsManager to report Finished.
        /// </summary>
        public static event Action OnPlayableVideoAdStartedEvent;
        public static event Action OnPlayableVideoAdClosedEvent;
        public static event Action<AdPlacement> OnPlayableVideoAdRewardedEvent; 
        public static event Action<AdPlacement> OnPlayableVideoAdClickedEvent;
        public static event Action<int, string> OnPlayableVideoAdShowFailedEvent;
        #endregion

        #region member variables

        /// <summary>
        /// Set by AdsManager.InitProviders through the write-only properties below; nothing in this
        /// class reads them.
        /// </summary>
        protected bool m_dealInterstitials,
            m_dealRewards,
            m_dealBanners,
            m_dealPlayable;


        public bool DealInterstial
        {
            set { m_dealInterstitials = value; }
        }

        public bool DealRewards
        {
            set { m_dealRewards = value; }
        }

        public bool DealBanners
        {
            set { m_dealBanners = value; }
        }

        public bool DealPlayable
        {
            set { m_dealPlayable = value; }
        }
        #endregion

        /// <summary>
        /// Receives the manager's GameObject once, from InitProviders.
        /// </summary>
        public virtual void Init(GameObject parentObject)
        {

        }

        public virtual void OnEnable()
        {

        }

        public virtual void OnDisable()
        {

        }

        #region Interstitial

        public virtual void LoadInterstitial()
        {

        }

        /// <summary>
        /// Defaults to true, so a subclass that can lack a loaded ad must override it, or
        /// AdsManager will go ahead and call ShowInterstitial.
        /// </summary>
        public virtual bool IsInterstitialReady()
        {
            return true;
        }

        public virtual void ShowInterstitial(string location)
        {

        }

        /// <summary>
        /// The default false means no placement is ever capped.
        /// </summary>
        public virtual bool IsInterstitialPlacementCapped(string location)
        {
            return false;
        }
        #endregion

        #region Reward

        /// <summary>
        /// Defaults to true for any location.
        /// </summary>
        public virtual bool IsRewardedVideoAvailable(string location)
        {
            return true;
        }

        public virtual void ShowRewardedVideo(string location)
        {

        }

        #endregion

        #region Playable

        /// <summary>
        /// Defaults to true for any location.
        /// </summary>
        public virtual bool IsPlayableVideoAvailable(string location)
        {
            return true;
        }

        public virtual void ShowPlayableVideo(string location)
        {

        }

        #endregion

        /// <summary>
        /// Receives the pause state that AdsManager forwards from Unity.
        /// </summary>
        public virtual void OnApplicationPause(bool isPaused)
        {

        }
        
        #region Banner

        /// <summary>
        /// Called by AdsManager.LoadBanner only after its gates pass, including on each retry.
        /// </summary>
        public virtual void LoadBanner()
        {

        }

        public virtual void SetBannerPosition(AdsManager.BannerPosition pos)
        {

        }

        /// <summary>
        /// AdsManager calls this whenever ads or banners are off or free time is active, so it can
        /// run when no banner exists.
        /// </summary>
        public virtual void DestroyBanner()
        {

        }


        #endregion

        #region MEG

        /// <summary>
        /// Forwarded from AdsManager.SetConsent to each distinct provider.
        /// </summary>
        public virtual void SetConsent(bool consented)
        {
            
        }
        #endregion
        #region Default Callbacks

        /// <summary>
        /// Each raiser checks for null first, because invoking an event with no subscribers would
        /// throw a NullReferenceException.
        /// </summary>
        public void OnInterstitialAdReady()
        {
            if (OnInterstitialAdReadyEvent != null)
            {
                OnInterstitialAdReadyEvent();
            }
        }

        /// <summary>
        /// AdsManager answers by releasing the pending interstitial callback and retrying after 5
        /// seconds.
        /// </summary>
        public void OnInterstitialAdLoadFailed(string error)
        {
            if (OnInterstitialAdLoadFailedEvent != null)
            {
                OnInterstitialAdLoadFailedEvent(error);
            }
        }

        public void OnInterstitialAdShowSucceeded()
        {
            if (OnInterstitialAdShowSucceededEvent != null)
            {
                OnInterstitialAdShowSucceededEvent();
            }
        }

        public void OnInterstitialAdShowFailed(string error)
        {
            if (OnInterstitialAdShowFailedEvent != null)
            {
                OnInterstitialAdShowFailedEvent(error);
            }
        }

        public void OnInterstitialAdClicked()
        {
            if (OnInterstitialAdClickedEvent != null)
            {
                OnInterstitialAdClickedEvent();
            }
        }

        public void OnInterstitialAdOpened()
        {
            if (OnInterstitialAdOpenedEvent != null)
            {
                OnInterstitialAdOpenedEvent();
            }
        }

        /// <summary>
        /// adUnit is passed on, though AdsManager's handler does not read it.
        /// </summary>
        public void OnInterstitialAdClosed(String adUnit)
        {
            if (OnInterstitialAdClosedEvent != null)
            {
                OnInterstitialAdClosedEvent(adUnit);
            }
        }

        public void OnBannerAdLoaded()
        {
            if (OnBannerAdLoadedEvent != null)
            {
                OnBannerAdLoadedEvent();
            }
        }

        /// <summary>
        /// Each raise makes AdsManager schedule one banner retry, replacing a pending one.
        /// </summary>
        public void OnBannerAdLoadFailed(string error)
        {
            if (OnBannerAdLoadFailedEvent != null)
            {
                OnBannerAdLoadFailedEvent(error);
            }
        }

        public void OnBannerAdClicked()
        {
            if (OnBannerAdClickedEvent != null)
            {
                OnBannerAdClickedEvent();
            }
        }

        public void OnBannerAdScreenPresented()
        {
            if (OnBannerAdScreenPresentedEvent != null)
            {
                OnBannerAdScreenPresentedEvent();
            }
        }

        /// <summary>
        /// AdsManager requests a new banner on this event.
        /// </summary>
        public void OnBannerAdScreenDismissed()
        {
            if (OnBannerAdScreenDismissedEvent != null)
            {
                OnBannerAdScreenDismissedEvent();
            }
        }

        public void OnBannerAdLeftApplication()
        {
            if (OnBannerAdLeftApplicationEvent != null)
            {
                OnBannerAdLeftApplicationEvent();
            }
        }

        public void OnRewardedVideoAdOpened()
        {
            if (OnRewardedVideoAdOpenedEvent != null)
            {
                OnRewardedVideoAdOpenedEvent();
            }
        }

        /// <summary>
        /// The placement is passed on; AdsManager's handler ignores it and uses the location stored
        /// when the show started.
        /// </summary>
        public void OnRewardedVideoAdRewarded(AdPlacement adPlacement)
        {
            if (OnRewardedVideoAdRewardedEvent != null)
            {
                OnRewardedVideoAdRewardedEvent(adPlacement);
            }
        }

        public void OnRewardedVideoAvailabilityChanged(bool available)
        {
            if (OnRewardedVideoAvailabilityChangedEvent != null)
            {
                OnRewardedVideoAvailabilityChangedEvent(available);
            }
        }

        /// <summary>
        /// If this comes before OnRewardedVideoAdRewarded, AdsManager waits 2 seconds for the
        /// reward before reporting Skipped.
        /// </summary>
        public void OnRewardedVideoAdClosed()
        {
            if (OnRewardedVideoAdClosedEvent != null)
            {
                OnRewardedVideoAdClosedEvent();
            }
        }

        public void OnRewardedVideoAdStarted()
        {
            if (OnRewardedVideoAdStartedEvent != null)
            {
                OnRewardedVideoAdStartedEvent();
            }
        }

        public void OnRewardedVideoAdEnded()
        {
            if (OnRewardedVideoAdEndedEvent != null)
            {
                OnRewardedVideoAdEndedEvent();
            }
        }

        /// <summary>
        /// AdsManager maps errorCode 520 to FailedNoInternet and all other codes to Failed.
        /// </summary>
        public void OnRewardedVideoAdShowFailed(int errorCode, string error)
        {
            if (OnRewardedVideoAdShowFailedEvent != null)
            {
                OnRewardedVideoAdShowFailedEvent(errorCode, error);
            }
        }

        public void OnRewardedVideoAdClicked(AdPlacement adPlacement)
        {
            if (OnRewardedVideoAdClickedEvent != null)
            {
                OnRewardedVideoAdClickedEvent(adPlacement);
            }
        }

        public void OnPlayableVideoAdStarted()
        {
            if (OnPlayableVideoAdStartedEvent != null)
            {
                OnPlayableVideoAdStartedEvent();
            }
        }

        /// <summary>
        /// Raising this before OnPlayableVideoAdRewarded makes AdsManager report Failed.
        /// </summary>
        public void OnPlayableVideoAdClosed()
        {
            if (OnPlayableVideoAdClosedEvent != null)
            {
                OnPlayableVideoAdClosedEvent();
            }
        }

        public void OnPlayableVideoAdRewarded(AdPlacement adPlacement)
        {
            if (OnPlayableVideoAdRewardedEvent != null)
            {
                OnPlayableVideoAdRewardedEvent(adPlacement);
            }
        }

        public void OnPlayableVideoAdClicked(AdPlacement adPlacement)
        {
            if (OnPlayableVideoAdClickedEvent != null)
            {
                OnPlayableVideoAdClickedEvent(adPlacement);
            }
        }

        /// <summary>
        /// Uses the same error code mapping in AdsManager as the rewarded failure.
        /// </summary>
        public void OnPlayableVideoAdShowFailed(int errorCode, string error)
        {
            if (OnPlayableVideoAdShowFailedEvent != null)
            {
                OnPlayableVideoAdShowFailedEvent(errorCode, error);
            }
        }
        #endregion
    }
}
