/*
 * Abstract singleton that starts the app's subsystems in a fixed order during Awake, then reports
 * session length when the app pauses. Awake builds a list of init actions and lets a subclass
 * amend it. It then sets up the debugger, an optional class found by name, the server and the
 * mapping flag, and only then runs the list in order. Most steps are virtual and call Touch on a
 * singleton's Instance, so a subclass changes startup by overriding single steps.
 * OnApplicationPause uses the launch time kept in m_sessionLaunchedTime, which Init sets and each
 * resume resets.
 */
using System;
using System.Collections.Generic;
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Debugging;
using Core.Events;
using Core.Localisation;
using Core.Utils;
using Evrario;
using Evrario.Market;
using static SharedSystems;
using UI;
using UnityEngine;

namespace Core
{
    public abstract class Bootstrap : MonoSingleton<Bootstrap>
    {
		private const string PERMISSIONS_ASKED = "permissions_asked";

		#region serialize fields
		[SerializeField]
		protected Canvas m_canvas;

		[SerializeField]
		private GDPR.GDPRData m_gdprData;

		[SerializeField]
		protected GameObject m_prefabThemeManager;

		[SerializeField]
		private GameObject m_prefabABTestSelection;
		#endregion

		#region protected fields
		/// <summary>
		/// Actions that RunInitList calls in list order; AmmendInitList can add to or reorder them
		/// before they run.
		/// </summary>
		protected List<Action> m_initList = new List<Action> ();		
		#endregion

		#region private fields
		/// <summary>
		/// Epoch time in milliseconds at which the current session started.
		/// </summary>
		private long m_sessionLaunchedTime;
		#endregion

        protected override void Init ()
        {
            m_sessionLaunchedTime = Date.GetEpochTimeMills ();       
        }

		protected override void Awake ()
		{
			base.Awake ();

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Application.targetFrameRate = 60;
			}

			// GenerateInitList must come before AmmendInitList so the subclass edits a complete
			// list, and InitServer runs before the list so steps such as InitAnalytics read
			// AuthDetails from a Server already touched.
			GenerateInitList ();

			AmmendInitList ();

			InitDebugger ();

			InitUnversionedClass ();

            InitServer();

			InitMappingsShouldNowBeSet ();

			RunInitList();
		}

        private void RunInitList()
        {
			foreach (Action action in m_initList)
			{
				action ();
			}

			// Subscribed only after every init action has run, so a SlowDeviceChecked raised
			// during the list does not reach HandleSlowDeviceChecked.
			GeneralEvents.SlowDeviceChecked += HandleSlowDeviceChecked;
		}

		/// <summary>
		/// List order is startup order: for example InitSubscriptionManager is added before
		/// TryShowBootSubscriptionPopUp, which uses SubscriptionManager.Instance.
		/// </summary>
		private void GenerateInitList ()
		{
			m_initList.Add (TextManager.Initialize);

			m_initList.Add (InitGameSettings);

			m_initList.Add (InitPlayerHandler);

			m_initList.Add (InitSaveDataManager);

			m_initList.Add (InitThemeManager);

			m_initList.Add (InitMenuObserver);

			m_initList.Add (InitCrossPromotionManager);

			m_initList.Add (InitHapticFeedback);

			// A static method group rather than a virtual step, so a subclass can only replace it
			// by editing m_initList in AmmendInitList.
			m_initList.Add (AudioManager.Instantiate);

			m_initList.Add (InitAppDelegateLoudspeaker);

			m_initList.Add (InitCrossPromotionInterstitialsAndBanners);

			m_initList.Add (InitAnalytics);

			m_initList.Add (InitNotifications);

			m_initList.Add (InitAdsManager);

			m_initList.Add (InitAdsCanShowInterstitial);

			m_initList.Add (InitProductManager);

			m_initList.Add (InitDeviceSettingsManager);

			m_initList.Add (InitScreenManager);

			m_initList.Add (InitInventoryItemManager);

			m_initList.Add (InitUseStats);

			m_initList.Add (InitGDPR);

			m_initList.Add (InitTenjin);

            m_initList.Add(SendBootUAEvents);

            m_initList.Add(InitClientAB);

			m_initList.Add (InitSubscriptionManager);

			m_initList.Add (InitRandomAIName);

			m_initList.Add (TryShowBootSubscriptionPopUp);
		}

		protected virtual void AmmendInitList()
		{
		}

		protected virtual void InitDebugger()
		{
			Debugger.Init (typeof(Systems), null);
		}

		protected virtual void InitUnversionedClass()
		{
			string className = "UnversionedClass";
			// With a bare name and no namespace, Type.GetType looks only in the calling assembly
			// and the core library and returns null when nothing matches, so this step is skipped
			// quietly.
			Type type = Type.GetType (className);

			if (type != null)
			{
				// The instance is not stored; only its constructor's side effects count.
				Activator.CreateInstance (type);
			}
		}

		protected virtual void InitClientAB()
		{

		}

		protected virtual void InitMappingsShouldNowBeSet()
		{
			ServerObjectBase.SetAllMappingsShouldNowBeCreated (true);
		}

		protected virtual void InitServer()
		{
			Server.Instance.Touch ();
		}

		protected virtual void InitGameSettings()
		{
			GameSettingsManager.Instance.Touch ();
		}

		protected virtual void InitSaveDataManager()
		{
			SaveDataManager.Instance.Touch ();
		}

		protected virtual void InitCrossPromotionInterstitialsAndBanners()
		{
			CrossPromotionInterstitialPopup.ConfigureCrossPromotionAds (CrossPromotionLocations.INTERSTITIAL, CrossPromotionLocations.BOOT_INTERS);
			CrossPromotionBanner.ConfigureCrossPromotionBannerAds (CrossPromotionLocations.BANNER);
		}

		protected virtual void InitAnalytics()
		{
			// An empty player id is sent as null, so Handler.Initialize never gets an empty
			// string.
			if (String.IsNullOrEmpty (Server.Instance.AuthDetails.authPlayerId))
			{
				Handler.Initialize (null);
			}
			else
			{
				Handler.Initialize (Server.Instance.AuthDetails.authPlayerId);
			}
		
			AssignEventsToAnalyticsHandler ();
		}

		protected virtual void InitNotifications()
		{
		}

		protected virtual void InitAdsManager()
		{
			AdsManager.Instance.Touch ();

			// The base version disables the slow device check; a subclass overrides
			// CheckProjectEnableSlowDeviceCheck to keep it.
			CheckProjectEnableSlowDeviceCheck ();

			AdsManager.Instance.SetBannerPosition (AdsManager.BannerPosition.BOTTOM);

			SetupBannerAdsEnabled ();

			SetupLoadInterstitial ();
		}

		protected virtual void SetupBannerAdsEnabled()
		{
			AdsManager.Instance.EnableBannerAds (true);
		}

		protected virtual void SetupLoadInterstitial()
		{
			AdsManager.Instance.LoadInterstitial ();
		}

		protected virtual void CheckProjectEnableSlowDeviceCheck()
		{
			SlowDeviceCheck.Disable ();
		}

		protected virtual void InitSubscriptionManager()
		{
			SubscriptionManager.Instance.Touch ();
		}

		protected virtual void InitRandomAIName()
		{
			RandomAINameManager.Instance.Touch ();
		}

		protected virtual void InitAdsCanShowInterstitial()
		{
		}

		protected virtual void InitProductManager()
		{
            ProductManager.Instance.Touch();
		}

		protected virtual void InitTenjin()
		{
			TenjinSetup.Instance.Touch ();
			TenjinSetup.Instance.InitialiseTenjin ();
		}

		protected virtual void InitScreenManager()
		{
			ScreenManager.Instance.SetRootCanvas (m_canvas);
		}

		protected virtual void InitUseStats()
		{
			UseStatsManager.Instance.Touch ();
		}

		public virtual GDPR.GDPRData GetGDPRData()
		{
			return m_gdprData;
		}

		protected virtual void InitGDPR()
		{
			// The data must be set before CheckGPDR runs.
			GDPR.GDPRManager.Instance.SetGDPRData (m_gdprData);

			GDPR.GDPRManager.Instance.CheckGPDR ();
		}

		protected virtual void SendBootUAEvents()
		{
		}
		
		protected virtual void InitMenuObserver()
		{
			MenuObserver.Instance.Touch ();
		}

		protected virtual void InitPlayerHandler()
		{
			PlayerHandler.Instance.Touch ();
		}
		
		protected virtual void InitRateAppManager()
		{
		}

		protected virtual void InitCrossPromotionManager()
		{
			CrossPromotionManager.Instance.Touch ();
		}

		protected virtual void InitHapticFeedback()
		{
			HapticFeedbackManager.Instance.Touch ();
		}

		protected virtual void InitAppDelegateLoudspeaker()
		{
			AppDelegateLoudspeaker.Instance.SetReadyForMessages ();

			AppDelegateLoudspeaker.ReceivedMemoryWarning += HandleRecievedMemoryWarning;
		}

		protected virtual void InitDeviceSettingsManager()
		{
			DeviceSettingsManager.Instance.Touch ();
		}

		protected virtual void InitInventoryItemManager()
		{
			InventoryItemManager.Instance.Touch ();
		}

		protected virtual void InitThemeManager ()
		{
			// With no prefab assigned, no theme manager object is created; the created object is
			// not kept.
			if (m_prefabThemeManager != null)
			{
				Instantiate(m_prefabThemeManager);
			}
		}		

        protected virtual void AskAndroidPermissions()
        {
        }

		protected virtual void TryShowBootSubscriptionPopUp()
		{
			SubscriptionManager.Instance.TryShowFullScreenPopUp ();
		}

        protected bool IsSelectingABTests()
        {
            // Returns false here, so pause handling and the permission request in Start always
            // run.
            return false;
        }

		public void OnApplicationPause(bool paused)
        {
			if(IsSelectingABTests()) return;

			if (paused)
            {
				long endTime = Date.GetEpochTimeMills ();
				long sessionLength = endTime - m_sessionLaunchedTime;

				// Sessions of one second or less are not reported: a start at 1,000,000 ms and
				// pause at 1,000,500 ms gives 500 and sends nothing, while a pause at 1,005,000 ms
				// gives 5000 and sends the event; the flushes below happen either way.
				if (sessionLength > 1000) {
					List<Dispatcher.Param> eventParams = new List<Dispatcher.Param>(); 
					eventParams.Add(new Dispatcher.Param("start_time", m_sessionLaunchedTime)); 
					eventParams.Add(new Dispatcher.Param("end_time", endTime)); 
					eventParams.Add(new Dispatcher.Param("session_length", sessionLength)); 
					Dispatcher.SendEvent("session_length", eventParams.ToArray()); 
				}

				Handler.FlushSession ();

				Server.Instance.FlushQueue();
			}
            else
            {
				// Resetting the start on resume means the next pause measures only the time since
				// this resume, not since launch.
				m_sessionLaunchedTime = Date.GetEpochTimeMills ();

				ProcessUnPause ();
            }
		}

		protected virtual void ProcessUnPause()
		{
		}

		private void HandleRecievedMemoryWarning ()
		{
			// On a memory warning both unused Unity assets and cached web images are released.
			Resources.UnloadUnusedAssets ();

			WebImage.ClearCache ();
		}

		private void HandleSlowDeviceChecked ()
		{
			// Banner ads are turned on again once the slow device check has finished.
			AdsManager.Instance.EnableBannerAds (true);
		}

		private void FBOnHideUnity(bool isGameShown)
		{
			if (!isGameShown)
			{
				// A timeScale of 0 freezes scaled game time while the game is hidden; 1 restores
				// normal speed.
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = 1;
			}
		}

        protected override void Start()
        {
            base.Start();

			if(!IsSelectingABTests())
			{
            	AskAndroidPermissions();
            }
        }

		protected override void Update()
		{
			base.Update ();

			// Send back press event from either back button screen (mobile)
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				GeneralEvents.SendSystemBackPressedEvent ();
			}
		}
			
		protected virtual void AssignEventsToAnalyticsHandler()
		{
		}
    } 
}
