using System;
using System.Collections.Generic;
using Core.Utils;
using LanneVik;

namespace Evrario
{
	/// <summary>
	/// One cross promotion location from the server: its settings and its ads in ad index order.
	/// The rules read the location's custom settings and what is saved for the location under its
	/// name: the ad shown next, the refused chances since the last show, the boot of the last show
	/// and the day the rotation last started.
	/// </summary>
	public class CrossPromotionLocation
	{
		#region constants
		/// <summary>
		/// Custom settings: boots to skip after a boot in which the location showed, seconds from
		/// the first start before it may show, chances to refuse between two shows.
		/// </summary>
		public const string PARAM_BOOTS_BETWEEN = "boots_between";
		public const string PARAM_TIME_BEFORE = "time_before";
		public const string PARAM_ADS_BETWEEN = "ads_between";

		private const string SAVE_INDEX = "cross_promo_index";
		private const string SAVE_ADS_BETWEEN = "cross_promo_ads_between";
		private const string SAVE_LAST_BOOT = "cross_promo_last_boot";
		private const string SAVE_DAY = "cross_promo_day";
		private const string STATUS_ACTIVE = "active";
		#endregion

		private CrossPromotionLocationInfo m_info;
		private List<CrossPromotionAd> m_ads;
		private CrossPromotionCache m_cache;
		private CrossPromotionAd m_currentAd;
		private int m_index;

		public bool Muted { get { return m_info.mute; } }

		/// <summary>
		/// Keeps the ads whose status is active (or not given), ordered by their ad index.
		/// </summary>
		public CrossPromotionLocation(CrossPromotionLocationInfo info, List<CrossPromotionAd> ads, CrossPromotionCache cache)
		{
			m_info = info;
			m_cache = cache;
			m_ads = new List<CrossPromotionAd>();
			foreach (CrossPromotionAd ad in ads)
			{
				if (string.IsNullOrEmpty(ad.status) || ad.status == STATUS_ACTIVE)
				{
					m_ads.Add(ad);
				}
			}
			m_ads.Sort((a, b) => a.adIndex.CompareTo(b.adIndex));

			m_index = SaveDataManager.GetInt(SAVE_INDEX, m_info.name, 0);

			// A daily reset location starts its rotation again on each new day.
			if (m_info.dailyReset)
			{
				string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
				if (SaveDataManager.GetString(SAVE_DAY, m_info.name, null) != today)
				{
					SaveDataManager.SetString(SAVE_DAY, m_info.name, today);
					SetIndex(0);
				}
			}
		}

		#region Rules
		public bool CanShow()
		{
			return m_info.showAds && m_ads.Count > 0;
		}

		public bool CanShow_BootsBetween()
		{
			int bootsBetween = m_info.GetIntParam(PARAM_BOOTS_BETWEEN, 0);
			int lastBoot = SaveDataManager.GetInt(SAVE_LAST_BOOT, m_info.name, -1);
			int boot = CurrentBoot();
			// Once shown in a boot, the location keeps showing for the rest of that boot.
			return lastBoot < 0 || lastBoot == boot || (boot - lastBoot) > bootsBetween;
		}

		public bool CanShow_TimeBefore()
		{
			long timeBefore = m_info.GetIntParam(PARAM_TIME_BEFORE, 0);
			long firstStart = MonoSingleton<CrossPromotionManager>.Instance.FirstStartTime;
			return (Date.GetEpochTimeSeconds() - firstStart) >= timeBefore;
		}

		public bool CanShow_AdsBetween()
		{
			int adsBetween = m_info.GetIntParam(PARAM_ADS_BETWEEN, 0);
			return SaveDataManager.GetInt(SAVE_ADS_BETWEEN, m_info.name, 0) >= adsBetween;
		}

		public void IncreaseAdsBetweenCounter()
		{
			int counter = SaveDataManager.GetInt(SAVE_ADS_BETWEEN, m_info.name, 0);
			SaveDataManager.SetInt(SAVE_ADS_BETWEEN, m_info.name, counter + 1);
		}
		#endregion

		#region Ads
		/// <summary>
		/// Takes the ad at the saved index as the one being shown, and records the show: its boot,
		/// and the refused chances counted from zero again.
		/// </summary>
		public void UpdateAd()
		{
			if (m_ads.Count == 0)
			{
				m_currentAd = null;
				return;
			}

			m_currentAd = m_ads[m_index % m_ads.Count];
			SaveDataManager.SetInt(SAVE_LAST_BOOT, m_info.name, CurrentBoot());
			SaveDataManager.SetInt(SAVE_ADS_BETWEEN, m_info.name, 0);
		}

		public CrossPromotionAd GetAd()
		{
			if (m_currentAd == null)
			{
				UpdateAd();
			}
			return m_currentAd;
		}

		/// <summary>
		/// An ad with neither video nor image only holds the slot empty for its timer.
		/// </summary>
		public bool IsEmptyAd()
		{
			CrossPromotionAd ad = GetAd();
			return ad == null || (string.IsNullOrEmpty(ad.videoUrl) && string.IsNullOrEmpty(ad.backupImageUrl));
		}

		/// <summary>
		/// Milliseconds.
		/// </summary>
		public long GetTimer()
		{
			CrossPromotionAd ad = GetAd();
			return ad != null ? ad.timer : 0L;
		}

		/// <summary>
		/// The cached file of the ad's video. A video not cached yet starts downloading and null is
		/// returned, so the image is shown this time.
		/// </summary>
		public string GetVideoPath()
		{
			CrossPromotionAd ad = GetAd();
			if (ad == null || string.IsNullOrEmpty(ad.videoUrl))
			{
				return null;
			}

			string path = m_cache.GetCachedVideo(ad.videoUrl);
			if (path == null)
			{
				m_cache.CacheVideo(ad.videoUrl);
			}
			return path;
		}

		public string GetImage()
		{
			CrossPromotionAd ad = GetAd();
			return (ad == null || string.IsNullOrEmpty(ad.backupImageUrl)) ? null : ad.backupImageUrl;
		}

		public int GetLoopCount()
		{
			CrossPromotionAd ad = GetAd();
			return ad != null ? ad.loopCount : 0;
		}

		public string GetActionUrl()
		{
			CrossPromotionAd ad = GetAd();
			return ad != null ? ad.actionUrl : null;
		}

		public void BumpIndex()
		{
			if (m_ads.Count > 0)
			{
				SetIndex((m_index + 1) % m_ads.Count);
			}
		}

		/// <summary>
		/// Starts the download of the video of the ad that follows the current one.
		/// </summary>
		public void CacheNext()
		{
			if (m_ads.Count > 0)
			{
				CrossPromotionAd next = m_ads[(m_index + 1) % m_ads.Count];
				m_cache.CacheVideo(next.videoUrl);
			}
		}
		#endregion

		private void SetIndex(int index)
		{
			m_index = index;
			SaveDataManager.SetInt(SAVE_INDEX, m_info.name, m_index);
		}

		private int CurrentBoot()
		{
			return MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots();
		}
	}
}
