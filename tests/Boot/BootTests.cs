using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Core;
using Core.Ads;
using Core.Audio;
using Core.GDPR;
using Core.Notifications;
using Core.Utils;
using Evrario;
using Evrario.Market;
using GameServer;
using UI;
using UI.Popups;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	// J01, J02: the boot object as the first scene holds it (GameBootstrap, the canvas, the GDPR
	// data), against the game server stand-in in-process.
	public class BootTests : IDisposable
	{
		readonly StandInServer m_server = StandInServer.Start(StandInServer.GetFreePort());
		readonly string m_path = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
		readonly List<string> m_errors = new List<string>();
		Canvas m_canvas;

		public BootTests()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.BaseUrl);
			Directory.CreateDirectory(m_path);
			Application.logMessageReceived += OnLog;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			m_server.Dispose();
		}

		void OnLog(string condition, string stackTrace, LogType type)
		{
			if (type != LogType.Log) m_errors.Add(type + ": " + condition);
		}

		static bool Until(Func<bool> condition)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(15);
			do { Host.Frame(); Thread.Sleep(5); } while (!condition() && DateTime.UtcNow < end);
			return condition();
		}

		static void Set(string field, object target, object value)
		{
			typeof(Bootstrap).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// A start: the first scene's objects, as example/Program.cs makes them; Awake runs the boot.
		Bootstrap Boot()
		{
			Application.persistentDataPath = m_path;
			Host.Reset();
			new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
			m_canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
			GameObject go = new GameObject("Bootstrap");
			go.SetActive(false);
			Bootstrap boot = go.AddComponent<GameBootstrap>();
			Set("m_canvas", boot, m_canvas);
			Set("m_gdprData", boot, Resources.Load<GDPRData>("GDPR/GDPRData"));
			go.SetActive(true);
			return boot;
		}

		bool Settled()
		{
			return GameSettingsManager.Instance.GetGameSettings().abGroup == "A" && ProductManager.Instance.HasProducts() &&
				InventoryItemManager.Instance.HasInventory() && BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS) > 0 &&
				CrossPromotionManager.Instance.GetLocationSettings(CrossPromotionLocations.BANNER) != null;
		}

		// J01: Awake runs the init list in order: each step's singleton is made in the list's order,
		// the defaults serve until the stand-in's settings come after the sign-in, and the boot counts,
		// asks for GDPR consent on the canvas and fetches products, inventory, bank and currencies,
		// with no warning or error logged.
		[Fact]
		public void BootRunsTheInitListInOrder()
		{
			Boot();
			string[] steps = { "Server", "GameSettingsManager", "PlayerHandler", "SaveDataManager", "MenuObserver",
				"CrossPromotionManager", "HapticFeedbackManager", "AudioManager(Clone)", "AppDelegateLoudspeaker", "AdsManager",
				"ProductManager", "BankManager", "DeviceSettingsManager", "ScreenManager", "InventoryItemManager", "UseStatsManager",
				"GDPRManager", "TenjinSetup", "SubscriptionManager", "RandomAINameManager" };
			Assert.Equal(steps, Object.FindObjectsOfType<GameObject>().Select(g => g.name).Where(steps.Contains));
			Assert.Equal("default", GameSettingsManager.Instance.GetGameSettings().abGroup);
			Assert.False(PlayerHandler.Instance.HasAuthPlayer());

			Assert.True(Until(() => PlayerHandler.Instance.HasAuthPlayer() && Settled() && m_server.Received.Any(r => r.Path == "currencies")));
			Assert.NotNull(AudioManager.Instance.GetAudioMixer());
			Assert.True(AdsManager.Instance.AreBannerAdsEnabled());
			Assert.Same(m_canvas, ScreenManager.Instance.GetCanvas());
			Assert.Equal(1, UseStatsManager.Instance.GetNumberOfBoots());
			PopUpGDPROneTap popup = Object.FindObjectOfType<PopUpGDPROneTap>();
			Assert.Same(m_canvas.transform, popup.transform.parent);
			Assert.Equal("Welcome to Wanted!", popup.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
			Assert.NotNull(RandomAINameManager.Instance.GetRandomName());
			Assert.Empty(m_errors);
		}

		// What a first start saved is in force at the second: audio switches, haptics, consent (no
		// popup), local notifications, a coin purchase and the balance it left.
		[Fact]
		public void ASecondStartKeepsWhatTheFirstSaved()
		{
			Boot();
			Assert.True(Until(Settled));
			AudioManager.Instance.SetMusicEnable(false, true);
			AudioManager.Instance.SetSFXEnable(false, true);
			HapticFeedbackManager.Instance.SetHapticEnable(false);
			Object.FindObjectOfType<PopUpGDPROneTap>().OnAgreePressed(true);
			NotificationRefresher.Instance.SendLocalNotification("hat_red", "inventory");
			ProductManager.PurchaseResult result = ProductManager.PurchaseResult.NONE;
			ProductManager.Instance.BuyProduct("hat_red", (p, r) => result = r);
			Assert.Equal(ProductManager.PurchaseResult.SUCCESS, result);
			Host.ApplicationPause(true);

			Boot();
			Assert.True(Until(Settled));
			Assert.False(AudioManager.Instance.MusicEnabled);
			Assert.False(AudioManager.Instance.SFXEnabled);
			Assert.True(AudioManager.Instance.AudioEnabled);
			Assert.False(HapticFeedbackManager.Instance.HapticEnabled);
			Assert.True(GDPRManager.Instance.HasGivenConsent());
			Assert.Null(Object.FindObjectOfType<PopUpGDPROneTap>());
			Assert.Contains("hat_red", SaveDataManager.GetString(BucketNotifications.LOCAL_NOTIFICATIONS, ""));
			Assert.True(ProductManager.Instance.HasPurchasedProduct("hat_red"));
			Assert.Equal(50, BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS));
			Assert.Equal(2, UseStatsManager.Instance.GetNumberOfBoots());
			Assert.Empty(m_errors);
		}

		// J38: after the boot, a click on a popup's button reaches the selection haptic, unless the
		// button is tagged DontTriggerHaptic or haptics are off.
		[Fact]
		public void AClickOnASelectableTriggersTheSelectionHaptic()
		{
			Boot();
			Assert.True(Until(Settled));
			FieldInfo prepared = typeof(HapticFeedbackManager.HapticFeedback).GetField("m_isPrepared", BindingFlags.Instance | BindingFlags.NonPublic);
			bool Triggered(string tag)
			{
				GameObject ok = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection").transform.Find("OKButton").gameObject;
				ok.tag = tag;
				prepared.SetValue(HapticFeedbackManager.SELECTION_HAPTIC, true);
				Input.SetMouseButtonDown(0);
				ok.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
				Host.Frame();
				return !(bool)prepared.GetValue(HapticFeedbackManager.SELECTION_HAPTIC);
			}
			Assert.False(Triggered("DontTriggerHaptic"));
			Assert.True(Triggered("Untagged"));
			HapticFeedbackManager.Instance.SetHapticEnable(false);
			Assert.False(Triggered("Untagged"));
		}

		// J02, J05: a pause more than a second after the start sends what the Server queued and the
		// save buckets at once, without a frame (here the consent the player just gave and the bucket
		// that keeps it); the resume restarts the clock.
		[Fact]
		public void PauseFlushesTheQueueAndResumeRestartsTheClock()
		{
			Bootstrap boot = Boot();
			Assert.True(Until(() => PlayerHandler.Instance.HasAuthPlayer() && Object.FindObjectOfType<PopUpGDPROneTap>() != null &&
				GameSettingsManager.Instance.GetGameSettings().abGroup == "A"));
			// The session started two seconds ago, without waiting them out.
			FieldInfo clock = typeof(Bootstrap).GetField("m_sessionLaunchedTime", BindingFlags.Instance | BindingFlags.NonPublic);
			clock.SetValue(boot, Date.GetEpochTimeMills() - 2000);
			Object.FindObjectOfType<PopUpGDPROneTap>().OnAgreePressed(true);
			Host.ApplicationPause(true);
			Func<ReceivedRequest, bool> bucket = r => r.Method == "PUT" && r.Path.StartsWith("player-game-multi-storage/") && r.Body.Contains("gdpr_v1");
			for (int i = 0; i < 300 && !(m_server.Received.Any(r => r.Path == "gdpr/consent") && m_server.Received.Any(bucket)); i++) Thread.Sleep(10);
			Assert.Contains(m_server.Received, r => r.Path == "gdpr/consent" && r.Body.Contains("gdpr_v1"));
			Assert.Contains(m_server.Received, r => bucket(r));

			long resumed = Date.GetEpochTimeMills();
			Host.ApplicationPause(false);
			Assert.InRange((long)clock.GetValue(boot), resumed, Date.GetEpochTimeMills());
			Assert.Empty(m_errors);
		}
	}
}
