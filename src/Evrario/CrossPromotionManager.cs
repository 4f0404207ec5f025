using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using LanneVik;
using UnityEngine;

namespace Evrario
{
	/// <summary>
	/// Keeps the cross promotion locations and their ads from SysaLia.CrossPromotion's answer (a
	/// cached answer first, then the server's), the video cache they share, and runs the cache's
	/// downloads as its coroutines.
	/// </summary>
	public class CrossPromotionManager : MonoSingleton<CrossPromotionManager>
	{
		private const float DEFAULT_MAX_WAIT_TIME = 5.0f;
		private const string SAVE_FIRST_START = "cross_promo_first_start";

		private Dictionary<string, CrossPromotionLocation> m_locations = new Dictionary<string, CrossPromotionLocation>();
		private CrossPromotionCache m_cache;
		private long m_firstStartTime;

		/// <summary>
		/// Seconds an ad's image or video may take to arrive: the settings' maxAdDownloadTime
		/// (milliseconds), or five seconds when it is not set.
		/// </summary>
		public static float MaxWaitTime
		{
			get
			{
				GameSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
				if (settings != null && settings.crossPromotionSettings != null && settings.crossPromotionSettings.maxAdDownloadTime > 0)
				{
					return settings.crossPromotionSettings.maxAdDownloadTime / 1000.0f;
				}
				return DEFAULT_MAX_WAIT_TIME;
			}
		}

		/// <summary>
		/// Epoch seconds of the first start that ran the manager.
		/// </summary>
		public long FirstStartTime { get { return m_firstStartTime; } }

		#region Monobehaviour functions
		protected override void Init()
		{
			base.Init();

			m_firstStartTime = SaveDataManager.GetLong(SAVE_FIRST_START, 0);
			if (m_firstStartTime == 0)
			{
				m_firstStartTime = Date.GetEpochTimeSeconds();
				SaveDataManager.SetLong(SAVE_FIRST_START, m_firstStartTime);
			}

			m_cache = new CrossPromotionCache();
			m_cache.Init();

			// A first start has no player yet, so its request only reads the cache: the data is
			// asked for again once the sign-in made the player.
			EvrarioEvents.NewPlayer += HandleNewPlayer;
			RequestCrossPromotionData();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			EvrarioEvents.NewPlayer -= HandleNewPlayer;
		}
		#endregion

		#region Public functions
		/// <summary>
		/// Null for a location the server did not send.
		/// </summary>
		public CrossPromotionLocation GetLocationSettings(string location)
		{
			CrossPromotionLocation settings;
			if (location != null && m_locations.TryGetValue(location, out settings))
			{
				return settings;
			}
			return null;
		}

		public bool CanShowCrossPromotionAtLocation(string location)
		{
			CrossPromotionLocation settings = GetLocationSettings(location);
			return settings != null && settings.CanShow();
		}
		#endregion

		#region Server
		private void RequestCrossPromotionData()
		{
			SysaLia.CrossPromotion.RequestCrossPromotion(new BaseOptions(), HandleCrossPromotionError, HandleCrossPromotionData, HandleCrossPromotionData);
		}

		private void HandleNewPlayer(Player player)
		{
			RequestCrossPromotionData();
		}

		/// <summary>
		/// Each answer replaces the locations. An ad belongs to the location whose object id (or
		/// name) its location id gives.
		/// </summary>
		private void HandleCrossPromotionData(ResponseObjectHandler objHandler)
		{
			List<CrossPromotionLocationInfo> infos = new List<CrossPromotionLocationInfo>();
			List<CrossPromotionAd> ads = new List<CrossPromotionAd>();

			int numHits = objHandler.GetNumHits();
			for (int i = 0; i < numHits; i++)
			{
				CrossPromotionLocationInfo info = objHandler.GetHitFromIndex<CrossPromotionLocationInfo>(i);
				if (info != null)
				{
					infos.Add(info);
				}
				CrossPromotionAd ad = objHandler.GetHitFromIndex<CrossPromotionAd>(i);
				if (ad != null)
				{
					ads.Add(ad);
				}
			}

			Dictionary<string, CrossPromotionLocation> locations = new Dictionary<string, CrossPromotionLocation>();
			foreach (CrossPromotionLocationInfo info in infos)
			{
				if (string.IsNullOrEmpty(info.name))
				{
					continue;
				}

				List<CrossPromotionAd> locationAds = ads.FindAll(ad => ad.locationId == info.objectID || ad.locationId == info.name);
				locations[info.name] = new CrossPromotionLocation(info, locationAds, m_cache);
			}
			m_locations = locations;
		}

		private void HandleCrossPromotionError(Hashtable error)
		{
			if (string.IsNullOrEmpty(Server.Instance.AuthDetails.authPlayerId))
			{
				// A first start asks before the sign-in, from the cache only; NewPlayer asks again.
				return;
			}

			Debug.LogWarning("Cross promotion data not received");
		}
		#endregion
	}
}
