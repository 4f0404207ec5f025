/*
 * Shows one cross-promotion as a single, non-looping banner instantiated under the screen canvas.
 * Static members hold the configured location and the one live banner.
 * ConfigureCrossPromotionBannerAds must set the location first, CanShowCrossPromotionBanner gates
 * showing, and ShowCrossPromotionBanner replaces any existing banner. On Start the banner drives
 * the CrossPromotion component on the same object, then reports played or failed to the caller and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Ads;
using Core.Events;
using Evrario.Market;
using System;
using Core.Utils;
using Core.UI;
using Core.Analytics;
using static Core.Analytics.Dispatcher;

/// <summary>
/// The script component of the Cross Promotion Banner prefab
/// </summary>
public class CrossPromotionBanner : BaseBehaviour
{
    public const string PREFAB_NAME = "Prefabs/Widgets/CrossPromotionBanner";

    private Action m_playedCallback;
    private Action m_failCallback;
    private CrossPromotion m_crossPromotion;
    /// <summary>
    /// Shared by every banner; set by ConfigureCrossPromotionBannerAds and read in Start and
    /// CanShowCrossPromotionBanner.
    /// </summary>
    private static string s_bannerLocation;
    /// <summary>
    /// The one live banner; BannerDestroy clears it.
    /// </summary>
    private static GameObject s_banner;

    protected override void Awake()
    {
        base.Awake();
        // When ads become unavailable, the live banner is destroyed without either caller callback
        // running.
        AdEvents.AdsAvailability += HandleAdsAvailability;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        AdEvents.AdsAvailability -= HandleAdsAvailability;
    }

    /// <summary>
    /// Called right after instantiation, before Start, whose failure path invokes these callbacks
    /// without a null check.
    /// </summary>
    public void Init(Action callback, Action failCallback)
    {
        m_playedCallback = callback;
        m_failCallback = failCallback;
    }

    protected override void Start()
    {
        base.Start();

        if (MonoSingleton<Evrario.CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(s_bannerLocation))
        {
            m_crossPromotion = GetComponent<CrossPromotion>();
            m_crossPromotion.Initialize(s_bannerLocation);
            // continuedPlay false limits the banner to one ad, after which PlayedCallback removes
            // it.
            m_crossPromotion.PlayAd(PlayedCallback, FailCallback, continuedPlay: false);
        }
        else
        {
            FailCallback();
        }
    }

    private void HandleAdsAvailability(bool available)
    {
        if (available == false)
        {
            BannerDestroy();
        }
    }

    private void PlayedCallback()
    {
        m_playedCallback();
        Destroy(gameObject);
    }

    private void FailCallback()
    {
        m_failCallback();
        Destroy(gameObject);
    }

    public void PressedButton()
    {
        m_crossPromotion.PressedAdd();

        // The promoted ad's name is sent as an analytics parameter.
        var promotedGame = m_crossPromotion.GetCurrentAdAnalyticName();
        List<Param> list_params = new List<Param>();
        list_params.Add(new Param("name", promotedGame));
        Dispatcher.SendEvent("ellavio_banner_clicked", list_params.ToArray());
    }

    /// <summary>
    /// Setup prefab so it can be loaded to show later
    /// </summary>
    public static void ConfigureCrossPromotionBannerAds(string bannerLocation)
    {
        s_bannerLocation = bannerLocation;
    }

    public static void BannerDestroy()
    {
        if (s_banner != null)
        {
            Destroy(s_banner);
            s_banner = null;
        }
    }

    public static bool CanShowCrossPromotionBanner()
    {
        bool internetIsReachable = (Application.internetReachability != NetworkReachability.NotReachable);

        // A no-ads purchase or active free ad time suppresses the banner.
        var userHasEntitlements = MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds() || MonoSingleton<AdsManager>.Instance.DoesUserHaveFreeAdTime();

        if (!internetIsReachable || userHasEntitlements)
        {
            return false;
        }

        var crossPromoLocation = MonoSingleton<Evrario.CrossPromotionManager>.Instance.GetLocationSettings(s_bannerLocation);

        var show = crossPromoLocation != null && crossPromoLocation.CanShow() && crossPromoLocation.CanShow_AdsBetween();
        if (!show)
        {
            // Only refusals by the location settings increment the counter; network or entitlement
            // refusals return earlier.
            crossPromoLocation?.IncreaseAdsBetweenCounter();
        }

        return show;
    }

    public static void ShowCrossPromotionBanner(Action callback, Action failCallback)
    {
        // Any previous banner is removed first, so s_banner refers only to the new one.
        BannerDestroy();

        var prefab = Resources.Load(PREFAB_NAME) as GameObject;
        s_banner = GameObject.Instantiate(prefab, MonoSingleton<UI.ScreenManager>.Instance.GetCanvas().transform);
        s_banner.GetComponent<CrossPromotionBanner>().Init(callback, failCallback);
    }
}
