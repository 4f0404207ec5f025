/*
 * Coordinates interstitial, rewarded, playable and banner ads through one provider object, turning
 * the provider's callbacks into caller results, analytics events and audio muting. Init builds the
 * providers, subscribes to the static events on AdsProviderBase, then starts the first banner
 * load; afterwards Show and Load calls go out to the provider and its events come back to the
 * handlers in the callback region. Each caller callback is held in a field and cleared once
 * invoked, m_adStarted records whether audio is muted for an ad, and coroutines run the banner
 * retry backoff, interstitial reload and the wait between a rewarded close and its reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Analytics;
using Core.Audio;
using Core.Events;
using Core.Utils;
using UnityEngine;

namespace Core.Ads
{
    /// <summary>
    /// Runs coroutines with StartCoroutine and passes its own gameObject to the providers, so it
    /// must live on an active GameObject.
    /// </summary>
    public class AdsManager : MonoSingleton<AdsManager>
    {
        public enum BannerPosition
        {
            TOP = 1,
            BOTTOM
        }

        /// <summary>
        /// Outcome handed to reward and playable callbacks: Finished only after a reward event,
        /// Skipped only from the reward grace wait, FailedNoInternet for error code 520, and Failed
        /// for other show errors and for a playable closed without a reward.
        /// </summary>
        public enum VideoResult
        {
            Failed,
            FailedNoInternet,
            Skipped,
            Finished
        }

        /// <summary>
        /// After InitProviders all four slots reference the same m_ironsourceProvider instance; the
        /// methods still go through the slot that matches the ad type.
        /// </summary>
        private AdsProviderBase m_interstitialAdsProvider;
        private AdsProviderBase m_rewardAdsProvider;
        private AdsProviderBase m_bannerAdsProvider;
        private AdsProviderBase m_playableAdsProvider;

        private AdsProviderIronSource m_ironsourceProvider;

        /// <summary>
        /// Callbacks for the ad currently showing; each is set when a show starts and reset to null
        /// after its single invocation.
        /// </summary>
        private Action<VideoResult> m_userRequestedVideoCallback;
        private Action<VideoResult> m_playableAdVideoCallback;

        /// <summary>
        /// Non-null while an interstitial with an onFinish is showing, which makes
        /// TryToShowInterstitial refuse a second request.
        /// </summary>
        private Action m_interstitialCallback;

        /// <summary>
        /// Audio state captured by OnAdStarted and restored by OnAdFinished.
        /// </summary>
        private bool m_wasAudioEnabled;

        /// <summary>
        /// Holds distinct providers only; InitProviders skips duplicates so lifecycle calls reach a
        /// shared provider once.
        /// </summary>
        private List<AdsProviderBase> m_allProviders = new List<AdsProviderBase>();

        private bool m_adsEnabled              = true;
        private bool m_bannerAdsEnabled        = true;
        /// <summary>
        /// True until the first delayed banner load runs; while it is set, LoadBanner only
        /// schedules a wait instead of loading.
        /// </summary>
        private bool m_firstTimeBannerInit     = true;
        /// <summary>
        /// True between OnAdStarted and OnAdFinished; banner retries wait while it is set.
        /// </summary>
        private bool m_adStarted               = false;

        private string m_currentInterstitialLocation;
        /// <summary>
        /// Rewarded and closed callbacks can arrive in either order; these flags remember which one
        /// came first so the result is reported once.
        /// </summary>
        private bool m_rewardAdRewarded,
            m_playableAdRewarded,
            m_rewardAdClosed;
        private string m_currentAdRewardLocation,
                m_currentPlayableAdLocation;
        /// <summary>
        /// End of the free no-ads period in Date.GetEpochTimeMills units; zero or less means no
        /// period.
        /// </summary>
        private long m_freeNoAdsEndTime;

        /// <summary>
        /// Banner retry delay in seconds: it doubles after each WaitLoadBanner and returns to 5
        /// when a banner loads, so successive waits are 5, 10, 20 seconds and so on until a load
        /// succeeds.
        /// </summary>
        private float m_adReloadTime       = 5;
        
        /// <summary>
        /// Pending skip check started by a rewarded close that arrived before its reward; kept so a
        /// new show can cancel it.
        /// </summary>
        private IEnumerator m_skippedWaitCoroutine;

        /// <summary>
        /// Pending banner retry, kept so a new failure replaces it.
        /// </summary>
        private IEnumerator m_waitLoadBannerCoroutine;

        public bool AdStarted => m_adStarted;

        protected override void Init()
        {
            InitProviders();
			
            // The events are static on AdsProviderBase, so subscribing once here covers every
            // provider instance.
            AdsProviderBase.OnInterstitialAdReadyEvent += InterstitialReadyEvent;
            AdsProviderBase.OnInterstitialAdLoadFailedEvent += InterstitialLoadFailedEvent;
            AdsProviderBase.OnInterstitialAdShowSucceededEvent += InterstitialShowSuccessEvent;
            AdsProviderBase.OnInterstitialAdShowFailedEvent += InterstitialShowFailEvent;
            AdsProviderBase.OnInterstitialAdClickedEvent += InterstitialAdClickedEvent;
            AdsProviderBase.OnInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
            AdsProviderBase.OnInterstitialAdClosedEvent += InterstitialAdClosedEvent;

            AdsProviderBase.OnBannerAdLoadedEvent += BannerAdLoadedEvent;
            AdsProviderBase.OnBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
            AdsProviderBase.OnBannerAdClickedEvent += BannerAdClickedEvent;
            AdsProviderBase.OnBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
            AdsProviderBase.OnBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
            AdsProviderBase.OnBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

            AdsProviderBase.OnRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            AdsProviderBase.OnRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            AdsProviderBase.OnRewardedVideoAdStartedEvent += RewardedVideoStartEvent;
            AdsProviderBase.OnRewardedVideoAdEndedEvent += RewardedVideoEndEvent;
            AdsProviderBase.OnRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            AdsProviderBase.OnRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            AdsProviderBase.OnRewardedVideoAdClickedEvent += RewardedVideoClickedEvent;
            AdsProviderBase.OnRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;

            AdsProviderBase.OnPlayableVideoAdStartedEvent += PlayableVideoAdStartedEvent;
            AdsProviderBase.OnPlayableVideoAdClosedEvent += PlayableVideoAdClosedEvent;
            AdsProviderBase.OnPlayableVideoAdRewardedEvent += PlayableVideoAdRewardedEvent;
            AdsProviderBase.OnPlayableVideoAdClickedEvent += PlayableVideoClickedEvent;
            AdsProviderBase.OnPlayableVideoAdShowFailedEvent += PlayableVideoAdShowFailedEvent;

            // Broadcasts ad availability through AdEvents; with true it does not touch the banner.
            SetAdsEnabled(true);
            // Ends in LoadBanner, which on this first call only schedules a load after
            // m_adReloadTime seconds.
            EnableBannerAds(true);
        }

        #region Providers

        /// <summary>
        /// Hands out the single lazily created m_ironsourceProvider for every ad type, so repeated
        /// calls return the same object.
        /// </summary>
        private void ClasifyPlacementProvider(out AdsProviderBase providerObject)
        {
            if (m_ironsourceProvider == null)
            {
                m_ironsourceProvider = new AdsProviderIronSource();
            }
            providerObject = m_ironsourceProvider;
        }
        private void InitProviders()
        {
            ClasifyPlacementProvider(out m_interstitialAdsProvider);
            ClasifyPlacementProvider(out m_bannerAdsProvider);
            ClasifyPlacementProvider(out m_rewardAdsProvider);
            ClasifyPlacementProvider(out m_playableAdsProvider);

            // All four flags land on the same object, so it ends with every ad type enabled.
            m_interstitialAdsProvider.DealInterstial = true;
            m_bannerAdsProvider.DealBanners = true;
            m_rewardAdsProvider.DealRewards = true;
            m_playableAdsProvider.DealPlayable = true;
            
            // The Contains checks collapse the shared instance to one entry, so Init below runs
            // once per distinct provider.
            if (!m_allProviders.Contains(m_interstitialAdsProvider))
                m_allProviders.Add(m_interstitialAdsProvider);
            if (!m_allProviders.Contains(m_rewardAdsProvider))
                m_allProviders.Add(m_rewardAdsProvider);
            if (!m_allProviders.Contains(m_bannerAdsProvider))
                m_allProviders.Add(m_bannerAdsProvider);
            if (!m_allProviders.Contains(m_playableAdsProvider))
                m_allProviders.Add(m_playableAdsProvider);
            
            foreach (AdsProviderBase providerObject in m_allProviders)
            {
                providerObject.Init(gameObject);
            }
        }

        public bool AreBannerAdsEnabled()
        {
            return m_bannerAdsEnabled;
        }

        /// <summary>
        /// Reloads or destroys the banner right away; a banner that finishes loading after banners
        /// were disabled is removed in BannerAdLoadedEvent.
        /// </summary>
        public void EnableBannerAds(bool enabled)
        {
            m_bannerAdsEnabled = enabled;
            LoadBanner();
        }

        public AdsProviderBase GetBannerAdsProvider()
        {
            return m_bannerAdsProvider;
        }
        public AdsProviderBase GetInterstitialAdsProvider()
        {
            return m_interstitialAdsProvider;
        }
        public AdsProviderBase GetRewardsAdsProvider()
        {
            return m_rewardAdsProvider;
        }
        public AdsProviderBase GetPlayableAdsProvider()
        {
            return m_playableAdsProvider;
        }

        #endregion

        #region MonoBehaviour Functions

        /// <summary>
        /// Forwards Unity lifecycle calls; nothing is forwarded while m_allProviders is still
        /// empty.
        /// </summary>
        protected override void OnEnable()
        {
            foreach (AdsProviderBase providerObject in m_allProviders)
            {
                providerObject.OnEnable();
            }
        }

        protected override void OnDisable()
        {
            foreach (AdsProviderBase providerObject in m_allProviders)
            {
                providerObject.OnDisable();
            }
        }

        /// <summary>
        /// Unity pause message, passed on to each distinct provider.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            foreach (AdsProviderBase providerObject in m_allProviders)
            {
                providerObject.OnApplicationPause(isPaused);
            }
        }

        #endregion

        #region Public Ad Methods

        /// <summary>
        /// Always reports false.
        /// </summary>
        public bool IsCrossPromotionInterstitialActive()
        {
            return false;
        }

        #region Interstitial

        /// <summary>
        /// Forces a load of an interstitial ad. This is usually called after closing or failing an ad show.
        /// </summary>
        public void LoadInterstitial()
        {
            m_interstitialAdsProvider.LoadInterstitial();
        }

        public bool IsInterstitialReady()
        {
            return m_interstitialAdsProvider.IsInterstitialReady();
        }

        /// <summary>
        /// Tries to show an interstitial.
        /// </summary>
        /// <param name="location">The location where the ad will be shown. It will be checked if the placement is capped. If you don't want to cap the ad, ignore this parameter.</param>
        /// <param name="onFinish">The action called when the video ends</param>
        /// <returns>False if the ad can not be shown, true if the ad is being called to show</returns>
        public bool TryToShowInterstitial(string location, Action onFinish = null)
        {
            // One interstitial request at a time: a pending onFinish blocks new requests, and this
            // early return does not call the new onFinish. A show started with a null onFinish
            // leaves the field null and so blocks nothing.
            if (m_interstitialCallback != null)
            {
                return false;
            }
            // Shows only with ads enabled, no free no-ads time and an uncapped placement; an empty
            // location skips the cap check.
            if (m_adsEnabled && !DoesUserHaveFreeAdTime() && (string.IsNullOrEmpty(location) || !m_interstitialAdsProvider.IsInterstitialPlacementCapped(location)))
            {
                m_currentInterstitialLocation = location;
                // Readiness is read before LoadInterstitial, so a load started here cannot make
                // this same call show; the caller gets false and has to try again later.
                bool isReady = m_interstitialAdsProvider.IsInterstitialReady();

                if (!isReady)
                {
                    m_interstitialAdsProvider.LoadInterstitial();
                }
            
                if (isReady)
                {
                    // Stored before ShowInterstitial so a close or failure event raised during the
                    // show call can still find the callback.
                    m_interstitialCallback = onFinish;
                    m_interstitialAdsProvider.ShowInterstitial(location);
                    AdEvents.SendAdStartedShowEvent();
                    return true;
                }
            }
            // Reached on every refusal, including capped placements; the not-loaded event goes out
            // whenever ads would be allowed but nothing is ready.
            if (m_adsEnabled && !DoesUserHaveFreeAdTime() && !m_interstitialAdsProvider.IsInterstitialReady())
            {
                Dispatcher.SendEvent("ad_interstitial_not_loaded", "location", location);
            }
            // A refused show still completes the caller's flow by running onFinish immediately.
            if (onFinish != null)
                onFinish();
            return false;
        }

        /// <summary>
        /// Checks if the interstitial can be shown at that moment
        /// </summary>
        /// <param name="location">The location of the interstitial ad</param>
        /// <returns>If the interstitial can be shown or not</returns>
        public bool CanShowIntersitial(string location)
        {
            // Same conditions as TryToShowInterstitial, except that an empty location is passed to
            // the cap check instead of skipping it.
            return m_adsEnabled && !DoesUserHaveFreeAdTime() && m_interstitialAdsProvider.IsInterstitialReady() && !m_interstitialAdsProvider.IsInterstitialPlacementCapped(location);
        }
        

        #endregion

        #region Playable

        /// <summary>
        /// Does not check availability first; callers are expected to use CanShowPlayableAd. It
        /// goes through ShowPlayableVideo on the playable provider, which shows a rewarded video.
        /// </summary>
        public void ShowPlayableAd(Action<VideoResult> onFinish, string location)
        {
            m_currentPlayableAdLocation = location;
            Dispatcher.SendEvent("ad_playable_displayed", "location", location);
            // Mutes audio before the show; the later started event calls OnAdStarted again, which
            // the m_adStarted guard turns into a no-op.
            OnAdStarted();
            m_playableAdVideoCallback = onFinish;
            AdEvents.SendAdStartedShowEvent();
            m_playableAdsProvider.ShowPlayableVideo(location);
        }
        
        

        /// <summary>
        /// Checks if a playable is ready to show
        /// </summary>
        /// <returns>If the playable ad is available to show or not</returns>
        public bool CanShowPlayableAd(string location)
        {
            return m_playableAdsProvider.IsPlayableVideoAvailable(location);
        }

        #endregion

        #region Reward

        /// <summary>
        /// Checks if a reward is ready, allowing the developer to show it or on the contrary show an alternative reward or a message to the user
        /// </summary>
        /// <returns>If the reward video is available or not.</returns>
        public bool CanShowUserRequestedAd(string location)
        {
            return m_rewardAdsProvider.IsRewardedVideoAvailable(location);
        }

        /// <summary>
        /// Shows a reward ad
        /// </summary>
        /// <param name="onFinish">The action done when showing finishes</param>
        public void ShowUserRequestedAd(Action<VideoResult> onFinish, string location)
        {
            m_currentAdRewardLocation = location;
            Dispatcher.SendEvent("ad_reward_displayed", "location", m_currentAdRewardLocation);
            // A rewarded close still waiting for its reward is abandoned: the skip check stops,
            // both flags are cleared, and the earlier callback is replaced below without being
            // invoked.
            if (m_skippedWaitCoroutine != null)
            {
                StopCoroutine(m_skippedWaitCoroutine);
                m_skippedWaitCoroutine = null;
                m_rewardAdClosed = false;
                m_rewardAdRewarded = false;
            }
            OnAdStarted();
            m_userRequestedVideoCallback = onFinish;
            AdEvents.SendAdStartedShowEvent();
            m_rewardAdsProvider.ShowRewardedVideo(location);
        }

        #endregion

        public bool GetAdsEnabled()
        {
            return m_adsEnabled;
        }

        /// <summary>
        /// Called only from Init in this class; false also removes the banner.
        /// </summary>
        void SetAdsEnabled(bool isEnabled)
        {
            m_adsEnabled = isEnabled;
            AdEvents.SendAdsAvailableEvent(m_adsEnabled);
            if (!m_adsEnabled)
            {
                DestroyBanner();
            }
        }

        public void OnPurchasedNoAds()
        {
        }

        /// <summary>
        /// The first call saves the audio state and mutes; later calls do nothing until
        /// OnAdFinished, so the saved state is never overwritten with the muted one.
        /// </summary>
        public void OnAdStarted()
        {
            if (!m_adStarted)
            {
                m_adStarted = true;
                m_wasAudioEnabled = AudioManager.Instance.AudioEnabled;
                AudioManager.Instance.SetAudioEnable(false, false, false);
            }
        }

        /// <summary>
        /// Restores the audio state saved at start and unpauses the music channel.
        /// </summary>
        public void OnAdFinished()
        {
            // Guarded so that several finish events for one ad restore audio only once.
            if (m_adStarted)
            {
                m_adStarted = false;
                AudioManager.Instance.SetAudioEnable(m_wasAudioEnabled, false, false);
                AudioManager.Instance.UnpauseChannel(AudioManager.CHANNEL_MUSIC, 0f);
            }
        }
        
        /// <summary>
        /// Forwarded to each distinct provider.
        /// </summary>
        public void SetConsent(bool consented)
        {
            foreach (AdsProviderBase providerObject in m_allProviders)
            {
                providerObject.SetConsent(consented);
            }
        }
        #endregion

        #region Banner

        /// <summary>
        /// Forces a banner load.
        /// </summary>
        public void LoadBanner()
        {
            // Three outcomes: before the first delayed load it only schedules WaitLoadBanner, with
            // no handle kept, so each such call starts its own wait; afterwards it loads when ads,
            // banners and no free time all allow it, and otherwise destroys the banner.
            if (m_firstTimeBannerInit)
            {
                StartCoroutine(WaitLoadBanner());
            } else if (m_adsEnabled && m_bannerAdsEnabled && !DoesUserHaveFreeAdTime())
            {
                m_bannerAdsProvider.LoadBanner();
            }
            else
            {
                DestroyBanner();
            }
        }

        /// <summary>
        /// Sets the position of the banner
        /// </summary>
        /// <param name="pos">The position value. TOP(1) or BOTTOM(2).</param>
        public void SetBannerPosition(BannerPosition pos)
        {
            m_bannerAdsProvider.SetBannerPosition(pos);
        }

        /// <summary>
        /// Destroys the banner, if it exists
        /// </summary>
        public void DestroyBanner()
        {
            m_bannerAdsProvider.DestroyBanner();
        }


        /// <summary>
        /// Reached when a banner's presented screen is dismissed; it requests a new banner through
        /// the same gates.
        /// </summary>
        void BannerDisplayedSuccess()
        {
            LoadBanner();
        }

        /// <summary>
        /// A failure replaces a retry that is still pending, so only one is ever waiting.
        /// </summary>
        void FailedLoadBanner()
        {
            if (m_waitLoadBannerCoroutine != null)
                StopCoroutine(m_waitLoadBannerCoroutine);
            m_waitLoadBannerCoroutine = WaitLoadBanner();
            StartCoroutine(m_waitLoadBannerCoroutine);
        }

        #endregion

        #region Private

        IEnumerator WaitLoadInterstitial()
        {
            // Fixed 5 second delay, separate from the banner backoff.
            yield return new WaitForSeconds(5f);
            LoadInterstitial();
        }
        
        IEnumerator WaitLoadBanner()
        {
            // Waits the current delay, then keeps waiting while an ad is showing so the banner
            // does not load during it.
            yield return new WaitForSeconds(m_adReloadTime);
            yield return new WaitWhile(() => { return m_adStarted; });
            // Doubling happens after the wait, so a wait of 5 seconds sets the next one to 10.
            // Clearing m_firstTimeBannerInit before LoadBanner makes that call take the real load
            // or destroy path.
            m_adReloadTime *= 2;
            m_firstTimeBannerInit = false;
            LoadBanner();
        }

        IEnumerator WaitRewardAdSkipped()
        {
            // Grace period for a reward arriving after the close: if RewardedVideoAdRewardedEvent
            // comes within 2 seconds it clears m_rewardAdClosed and reports Finished, and this
            // check then does nothing.
            yield return new WaitForSeconds(2);

            if (m_rewardAdClosed && m_userRequestedVideoCallback != null)
            {
                m_userRequestedVideoCallback(VideoResult.Skipped);
                m_userRequestedVideoCallback = null;
                m_rewardAdRewarded = false;
                m_rewardAdClosed = false;
                Dispatcher.SendEvent("ad_reward_skipped", "location", m_currentAdRewardLocation);
            }

            // Cleared in every case so ShowUserRequestedAd sees no pending wait.
            m_skippedWaitCoroutine = null;
        }

        #endregion

        #region FreeNoAds

        public void GiveFreeNoAdsTime(long timeToAdd)
        {
            // An active period is extended from its end; an expired or unset one starts from now.
            // Example: end 1,060,000, now 1,000,000, add 30,000 gives 1,090,000; with end 0 it
            // gives 1,030,000.
            if (m_freeNoAdsEndTime > Date.GetEpochTimeMills())
                m_freeNoAdsEndTime += timeToAdd;
            else
                m_freeNoAdsEndTime = timeToAdd + Date.GetEpochTimeMills();
            // Re-runs the banner gates, which destroy the banner while free time is active.
            LoadBanner();
        }

        public void SetFreeNoAdsTime(long time)
        {
            // Sets the end directly without touching the banner; the next DoesUserHaveFreeAdTime
            // or LoadBanner call applies it.
            m_freeNoAdsEndTime = time;
        }

        public long GetFreeNoAdsTime()
        {
            return m_freeNoAdsEndTime;
        }

        /// <summary>
        /// When an expired period is found, it resets to zero and reloads the banner.
        /// </summary>
        public bool DoesUserHaveFreeAdTime()
        {
            if (m_freeNoAdsEndTime <= 0)
                return false;
            if (Date.GetEpochTimeMills() <= m_freeNoAdsEndTime)
                return true;
            // Zeroed before LoadBanner so the check nested inside LoadBanner returns false at once
            // instead of reloading again.
            m_freeNoAdsEndTime = 0;
            LoadBanner();
            return false;
        }

        #endregion

        #region CallbackFunctions

        /// <summary>
        /// The try/catch logs a throwing callback and still lets the field be cleared.
        /// </summary>
        private void CallInterstitialCallback()
        {
            if (m_interstitialCallback != null)
            {
                try
                {
                    m_interstitialCallback();
                }
                catch (Exception error)
                {
                    Debug.LogError(error.ToString());
                }
            }

            m_interstitialCallback = null;
        }

        private void InterstitialReadyEvent()
        {
            AdEvents.SendInterstitialAdAvailabilityEvent(true);
        }

        /// <summary>
        /// Releases any caller waiting on onFinish, since no show will follow, then retries after 5
        /// seconds.
        /// </summary>
        private void InterstitialLoadFailedEvent(string error)
        {
            CallInterstitialCallback();
            StartCoroutine(WaitLoadInterstitial());
        }

        private void InterstitialShowSuccessEvent()
        {
            Dispatcher.SendEvent("ad_interstitial_displayed", "location", m_currentInterstitialLocation);
        }

        /// <summary>
        /// A show failure releases the caller, reloads immediately rather than after a delay, and
        /// undoes any muting from an opened event.
        /// </summary>
        private void InterstitialShowFailEvent(string error)
        {
            CallInterstitialCallback();
            LoadInterstitial();
            Dispatcher.Param[] parameters = {new Dispatcher.Param {name = "location", value = m_currentInterstitialLocation}, new Dispatcher.Param {name = "ads_provider_error", value = error}};
            OnAdFinished();
            Dispatcher.SendEvent("ad_interstitial_show_failed", parameters); 
        }

        private void InterstitialAdClickedEvent()
        {
            Dispatcher.SendEvent("ad_interstitial_clicked", "location", m_currentInterstitialLocation);
        }

        private void InterstitialAdOpenedEvent()
        {
            OnAdStarted();
        }

        /// <summary>
        /// Audio is restored before the caller's callback runs, so the callback sees the pre-ad
        /// audio state; the count is kept under interstitials_watched.
        /// </summary>
        private void InterstitialAdClosedEvent(String adUnit)
        {
            OnAdFinished();
            int watchedInterstitials = SaveDataManager.GetInt("interstitials_watched", 0);
            watchedInterstitials++;
            SaveDataManager.SetInt("interstitials_watched", watchedInterstitials);

            CallInterstitialCallback();

            // Preloads the next interstitial for the following TryToShowInterstitial.
            LoadInterstitial();
            
            Dispatcher.SendEvent("ad_interstitial_closed", "location", m_currentInterstitialLocation);
            AdEvents.SendInterstitialAdShownEvent(m_currentInterstitialLocation);
            AdEvents.SendAdShownEvent(m_currentInterstitialLocation);
        }

        private void BannerAdLoadedEvent()
        {
            // A successful load resets the retry backoff to 5 seconds.
            m_adReloadTime = 5;
            // Banners may have been disabled while the load was in flight; the loaded banner is
            // then removed.
            if (!m_bannerAdsEnabled)
            {
                m_bannerAdsProvider.DestroyBanner();
            }
        }

        private void BannerAdLoadFailedEvent(string error)
        {
            // Retries after the current backoff delay.
            FailedLoadBanner();
        }

        private void BannerAdClickedEvent()
        {
            Dispatcher.SendEvent("ad_banner_clicked");
        }

        private void BannerAdScreenPresentedEvent()
        {
            
        }

        private void BannerAdScreenDismissedEvent()
        {
            BannerDisplayedSuccess();
        }

        private void BannerAdLeftApplicationEvent()
        {
           
        }

        /// <summary>
        /// With no try/catch, an exception thrown by the callback propagates and skips the reset
        /// below.
        /// </summary>
        private void CallRewardCallback(VideoResult result)
        {
            if (m_userRequestedVideoCallback != null)
            {
                m_userRequestedVideoCallback(result);
            }
            m_userRequestedVideoCallback = null;
        }

        private void RewardedVideoAdOpenedEvent()
        {
            OnAdStarted();
        }

        /// <summary>
        /// If the reward already arrived, the result is Finished now; otherwise the close is
        /// recorded and WaitRewardAdSkipped decides between a late reward and Skipped.
        /// </summary>
        private void RewardedVideoAdClosedEvent()
        {
            OnAdFinished();
            Dispatcher.SendEvent("ad_reward_closed", "location", m_currentAdRewardLocation);
            if (m_rewardAdRewarded)
            {
                CallRewardCallback(VideoResult.Finished);
                m_rewardAdRewarded = false;
            }
            else
            {
                m_rewardAdClosed = true;
                m_skippedWaitCoroutine = WaitRewardAdSkipped();
                StartCoroutine(m_skippedWaitCoroutine);
            }
            // Sent on every close, rewarded or not.
            AdEvents.SendAdShownEvent(m_currentAdRewardLocation);
        }

        private void RewardedVideoStartEvent()
        {

        }

        private void RewardedVideoEndEvent()
        {

        }

        /// <summary>
        /// Counterpart of the close handler: a close already seen means the ad is over, so Finished
        /// goes out now and the pending skip check will find m_rewardAdClosed false.
        /// </summary>
        private void RewardedVideoAdRewardedEvent(AdPlacement placement)
        {
            Dispatcher.SendEvent("ad_reward_rewarded", "location", m_currentAdRewardLocation);

            AdEvents.SendRewardAdShownEvent(m_currentAdRewardLocation);

            if (m_rewardAdClosed)
            {
                CallRewardCallback(VideoResult.Finished);
                m_rewardAdClosed = false;
            }
            else
            {
                m_rewardAdRewarded = true; //Reward callback may come before the close callback
            }
        }

        private void RewardedVideoAdShowFailedEvent(int errorCode, string error)
        {
            Dispatcher.SendEvent("ad_reward_failed", new Dispatcher.Param("location", m_currentAdRewardLocation), new Dispatcher.Param("message", errorCode + error));
            
            // Error code 520 reaches the caller as FailedNoInternet; every other code becomes
            // Failed.
            if (errorCode == 520)
            {
                CallRewardCallback(VideoResult.FailedNoInternet);
            }
            else
            {
                CallRewardCallback(VideoResult.Failed);
            }
            // Runs after the callback, so audio is still muted while the callback executes.
            OnAdFinished();
        }

        private void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            AdEvents.SendRewardAdAvailabilityEvent(available);
        }

        private void RewardedVideoClickedEvent(AdPlacement adPlacement)
        {
            
        }

        private void CallPlayableCallback(VideoResult result)
        {
            if (m_playableAdVideoCallback != null)
            {
                try
                {
                    m_playableAdVideoCallback(result);
                }
                catch (Exception error)
                {
                    Debug.LogError(error.ToString());
                }
            }
            
            m_playableAdVideoCallback = null;
        }

        private void PlayableVideoAdStartedEvent()
        {
            OnAdStarted();
        }

        /// <summary>
        /// Unlike rewarded ads there is no grace wait: the reward must arrive before the close,
        /// otherwise the caller gets Failed.
        /// </summary>
        private void PlayableVideoAdClosedEvent()
        {
            OnAdFinished();
            Dispatcher.SendEvent("ad_playable_closed", "location", m_currentPlayableAdLocation);
            if (m_playableAdRewarded)
            {
                CallPlayableCallback(VideoResult.Finished);
                m_playableAdRewarded = false;
            }
            else
            {
                CallPlayableCallback(VideoResult.Failed);
            }
            
            AdEvents.SendPlayableAdShownEvent();
            AdEvents.SendAdShownEvent(m_currentPlayableAdLocation);
        }

        private void PlayableVideoAdRewardedEvent(AdPlacement placement)
        {
            Dispatcher.SendEvent("ad_playable_rewarded", "location", m_currentPlayableAdLocation);
            // Read and cleared by the next PlayableVideoAdClosedEvent.
            m_playableAdRewarded = true;
        }

        /// <summary>
        /// Same 520 mapping as the rewarded failure handler.
        /// </summary>
        private void PlayableVideoAdShowFailedEvent(int errorCode, string error)
        {
            Dispatcher.SendEvent("ad_playable_failed", new Dispatcher.Param("location", m_currentPlayableAdLocation), new Dispatcher.Param("message", errorCode + error));
            if (errorCode == 520)
            {
                CallPlayableCallback(VideoResult.FailedNoInternet);
            }
            else
            {
                CallPlayableCallback(VideoResult.Failed);
            }
            OnAdFinished();
        }

        private void PlayableVideoClickedEvent(AdPlacement adPlacement)
        {
            
        }
        
        #endregion
    }
}
