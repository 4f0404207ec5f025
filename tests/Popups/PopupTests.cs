using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Core;
using Core.GDPR;
using Core.Notifications;
using Core.Utils;
using GameServer;
using LanneVik;
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	// Popups, screens, notifications and GDPR (issue 7) on the engine stand-in, with the stand-in game
	// server on a free port for what the GDPR popups send.
	public class PopupTests : IDisposable
	{
		StandInServer m_server = StandInServer.Start(StandInServer.GetFreePort());
		readonly string m_path = Path.Combine(Path.GetTempPath(), "popups-" + Guid.NewGuid().ToString("N"));
		// Host.Reset leaves Screen as a test set it: Dispose gives it back.
		readonly int m_screenWidth = UnityEngine.Screen.width, m_screenHeight = UnityEngine.Screen.height;
		Canvas m_canvas;

		public PopupTests()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.BaseUrl);
			Directory.CreateDirectory(m_path);
			Restart();
		}

		public void Dispose()
		{
			UnityEngine.Screen.width = m_screenWidth;
			UnityEngine.Screen.height = m_screenHeight;
			m_server.Dispose();
		}

		// A restart: every scene object goes, the save files stay, no popup counts as open; a new
		// canvas as the scene holds it.
		void Restart()
		{
			Application.persistentDataPath = m_path;
			Host.Reset();
			typeof(PopupBase).GetField("s_popupsActive", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
			((System.Collections.IList)typeof(PopupBase).GetField("s_openPopups", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			m_canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
			((RectTransform)m_canvas.transform).sizeDelta = new Vector2(1080, 1920);
		}

		// The boot object as the first scene holds it (GameBootstrap, the canvas, the GDPR data).
		void Boot()
		{
			GameObject go = new GameObject("Bootstrap");
			go.SetActive(false);
			Bootstrap boot = go.AddComponent<GameBootstrap>();
			typeof(Bootstrap).GetField("m_canvas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boot, m_canvas);
			typeof(Bootstrap).GetField("m_gdprData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boot, Resources.Load<GDPRData>("GDPR/GDPRData"));
			go.SetActive(true);
		}

		static bool Until(Func<bool> condition)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (!condition() && DateTime.UtcNow < end)
			{
				Host.Frame();
				Thread.Sleep(2);
			}
			return condition();
		}

		static Button Button(Component popup, string path)
		{
			return popup.transform.Find(path).GetComponent<Button>();
		}

		// A tap: runs the button's wired calls when it is active and interactable.
		static void Tap(Component popup, string path)
		{
			Button(popup, path).OnPointerClick(new PointerEventData(null));
		}

		static string TextOf(Component popup, string path)
		{
			return popup.transform.Find(path).GetComponent<Text>().text;
		}

		bool ServerGot(string consentId, string status)
		{
			return m_server.Received.Any(r => r.Method == "PUT" && r.Path == "gdpr/consent"
				&& r.Body.Contains("\"" + consentId + "\"") && r.Body.Contains("\"" + status + "\""));
		}

		// J24, J25: the boot's GDPR check opens the one-tap popup while no answer is saved; both toggles
		// unlock Let's go, which saves agreed_ / time_agreed_ for the data's version, sends the consent
		// and the policy state, and closes; the next boot asks no more.
		[Fact]
		public void OneTapPopupAsksOnFirstBootOnly()
		{
			Boot();
			PopUpGDPROneTap popup = Object.FindObjectOfType<PopUpGDPROneTap>();
			Assert.NotNull(popup);
			Assert.Same(m_canvas.transform, popup.transform.parent);
			Assert.Equal("Welcome to Wanted!", TextOf(popup, "Title"));
			Assert.True(Until(() => Evrario.PlayerHandler.Instance.HasAuthPlayer()));

			Tap(popup, "Pages/Opening/LetsGoButton");
			Assert.False(Button(popup, "Pages/Opening/LetsGoButton").interactable);
			Tap(popup, "Pages/Opening/PolicyToggle");
			Assert.True(Button(popup, "Pages/Opening/LearnMoreButton").interactable);
			Assert.False(Button(popup, "Pages/Opening/LetsGoButton").interactable);
			Tap(popup, "Pages/Opening/GDPRToggle");
			Tap(popup, "Pages/Opening/LetsGoButton");

			Assert.True(SaveDataManager.GetBool("agreed_", "gdpr_v1", false));
			Assert.NotEqual(0L, SaveDataManager.GetLong("time_agreed_", "gdpr_v1", 0L));
			Assert.True(GDPRManager.Instance.HasGivenConsent());
			Assert.True(Until(() => ServerGot("gdpr_v1", "accepted") && ServerGot("privacy_policy_v1", "accepted")));
			Assert.True(Until(() => popup == null));
			GDPRConsentRecord record = null;
			Evrario.Server.Instance.QueueRequest(new Evrario.Request() { method = "GET", endpoint = "gdpr", action = "consent", onlyUseCache = false },
				string.Empty, e => { }, r => record = r.GetHitFromIndex<GDPRConsentRecord>(0), null);
			Assert.True(Until(() => record != null));
			Assert.Equal(new[] { "gdpr_v1", "privacy_policy_v1" }, record.consents.Select(c => c.consentID).OrderBy(c => c));

			Restart();
			Boot();
			Host.Frame();
			Assert.Null(Object.FindObjectOfType<PopUpGDPROneTap>());
		}

		// J25: with a toggle off, "I support this" leads through both are-you-sure stages, and the
		// second "I understand" records a refusal.
		[Fact]
		public void OneTapRefusalGoesThroughBothAreYouSureStages()
		{
			Boot();
			PopUpGDPROneTap popup = Object.FindObjectOfType<PopUpGDPROneTap>();
			Tap(popup, "Pages/Opening/PolicyToggle");
			Tap(popup, "Pages/Opening/LearnMoreButton");
			Assert.Equal("How Wanted uses your data", TextOf(popup, "Title"));
			Tap(popup, "Pages/LearnMore/ISupportThisButton");
			Assert.True(popup.transform.Find("Pages/AreYouSure1").gameObject.activeSelf);
			Tap(popup, "Pages/AreYouSure1/IUnderstandButton");
			Assert.True(popup.transform.Find("Pages/AreYouSure2").gameObject.activeSelf);
			Tap(popup, "Pages/AreYouSure2/IUnderstandButton");

			Assert.False(SaveDataManager.GetBool("agreed_", "gdpr_v1", true));
			Assert.False(GDPRManager.Instance.HasGivenConsent());
			Assert.True(Until(() => ServerGot("gdpr_v1", "declined")));
		}

		// J26: the privacy settings popup stops time and sound, starts from the consent given, and a
		// refusal through two are-you-sure steps is saved and sent, then time and volume come back.
		[Fact]
		public void PrivacySettingsPopupPausesAndSavesARefusal()
		{
			SaveDataManager.SetLong("time_agreed_", "gdpr_v1", 1L);
			SaveDataManager.SetBool("agreed_", "gdpr_v1", true);
			Boot();
			Assert.Null(Object.FindObjectOfType<PopUpGDPROneTap>());
			AudioListener.volume = 0.8f;

			PopUpGDPRPrivacy popup = PopupBase.ShowPopup<PopUpGDPRPrivacy>(PopUpGDPRPrivacy.PREFAB_NAME);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(0f, AudioListener.volume);
			Assert.True(popup.transform.Find("Pages/Main/Toggle").GetComponent<GDPRToggleBox>().GetStatus());

			Tap(popup, "Pages/Main/Toggle");
			Tap(popup, "Pages/Main/ConfirmButton");
			Assert.False(popup.transform.Find("Pages/Main").gameObject.activeSelf);
			Tap(popup, "Pages/AreYouSure1/IUnderstandButton");
			Tap(popup, "Pages/AreYouSure2/IUnderstandButton");

			Assert.False(SaveDataManager.GetBool("agreed_", "gdpr_v1", true));
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0.8f, AudioListener.volume);
			Assert.True(Until(() => ServerGot("gdpr_v1", "declined")));
			Assert.True(Until(() => popup == null));
		}

		// J03: Escape, read by the boot object's Update, closes the popup that is open; with two open
		// it closes the last one opened, then the other.
		[Fact]
		public void EscapeClosesTheLastPopupOpened()
		{
			SaveDataManager.SetLong("time_agreed_", "gdpr_v1", 1L);
			SaveDataManager.SetBool("agreed_", "gdpr_v1", true);
			Boot();
			PopupNoConnection only = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
			Input.SetKey(KeyCode.Escape, true);
			Host.Frame();
			Assert.Equal(0, PopupBase.NumPopupsActive());
			Host.RunFor(0.5f);
			Assert.True(only == null);

			GodMessagePopup first = PopupBase.ShowPopup<GodMessagePopup>(GodMessagePopup.PREFAB_NAME);
			PopupNoConnection last = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
			Input.SetKey(KeyCode.Escape, false);
			Input.SetKey(KeyCode.Escape, true);
			Host.Frame();
			Assert.Equal(1, PopupBase.NumPopupsActive());
			Host.RunFor(0.5f);
			Assert.True(last == null);
			Assert.False(first == null);
			Input.SetKey(KeyCode.Escape, false);
			Input.SetKey(KeyCode.Escape, true);
			Host.Frame();
			Assert.Equal(0, PopupBase.NumPopupsActive());
		}

		// J49: a popup prefab opens on the canvas; GodMessagePopup shows its title and body; the
		// no-connection popup's OK hands OK to the callback and closes it after its outro.
		[Fact]
		public void PopupsOpenOnTheCanvasAndCloseAfterTheirOutro()
		{
			Boot();
			GodMessagePopup god = PopupBase.ShowPopup<GodMessagePopup>(GodMessagePopup.PREFAB_NAME);
			god.Init("Hello", "A word from above");
			Assert.Same(m_canvas.transform, god.transform.parent);
			Assert.Equal("A word from above", TextOf(god, "Body"));

			int result = -1;
			int before = PopupBase.NumPopupsActive();
			PopupNoConnection popup = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", r => result = r);
			Assert.Equal("No connection", TextOf(popup, "Title"));
			Tap(popup, "OKButton");
			Assert.Equal(POPUP_RESULT.OK, result);
			Assert.Equal(before, PopupBase.NumPopupsActive());
			Host.Frames(3);
			Assert.False(popup == null);
			Host.RunFor(0.5f);
			Assert.True(popup == null);
		}

		// J04: a memory warning held until the boot is ready for messages, then unloads and clears the
		// web image cache.
		[Fact]
		public void MemoryWarningClearsTheWebImageCache()
		{
			WebImage.AddToCache(new WebImage("http://127.0.0.1/ad.png", new Texture2D(4, 4)));
			AppDelegateLoudspeaker.Instance.OnReceivedMemoryWarning("low memory");
			Assert.NotNull(WebImage.GetCached("http://127.0.0.1/ad.png"));

			Boot();
			Host.Frame();
			Assert.Null(WebImage.GetCached("http://127.0.0.1/ad.png"));
		}

		// Boots and sessions are counted (a resume is a new session) and kept over a restart.
		[Fact]
		public void BootsAndSessionsAreCounted()
		{
			Boot();
			Host.ApplicationPause(true);
			Host.ApplicationPause(false);
			Restart();
			Boot();
			Assert.Equal(2, UseStatsManager.Instance.GetNumberOfBoots());
			Assert.Equal(3, UseStatsManager.Instance.GetNumberOfSessions());
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}

		// A NotificationHolder for the inventory, as a menu button would carry one.
		static NotificationWidget Holder()
		{
			GameObject go = new GameObject("Holder");
			go.SetActive(false);
			NotificationHolder holder = go.AddComponent<NotificationHolder>();
			Set(holder, "m_notificationWidget", Resources.Load<GameObject>(NotificationHolder.PREFAB_NAME).GetComponent<NotificationWidget>());
			Set(holder, "m_notifications", new Notification[] { new Notification("", "inventory") });
			Set(holder, "m_clearIstantly", true);
			go.SetActive(true);
			return go.GetComponentInChildren<NotificationWidget>();
		}

		// J23: local notifications are saved and restored at the next start; the holder's widget counts
		// those at its location and shows badge and flag; SetNotificationRead clears them after 0.5 s.
		[Fact]
		public void LocalNotificationsAreCountedRestoredAndRead()
		{
			NotificationRefresher.Instance.SendLocalNotification("car_red", "inventory");
			NotificationRefresher.Instance.SendLocalNotification("hat_blue", "inventory");
			NotificationRefresher.Instance.SendLocalNotification("coins", "shop");
			Restart();

			NotificationWidget widget = Holder();
			Assert.Equal("2", TextOf(widget, "Badge/Num"));
			Assert.True(widget.IsShowingNotification());
			Assert.True(widget.transform.Find("Flag").gameObject.activeSelf);

			Object.Instantiate(Resources.Load<GameObject>(SetNotificationRead.PREFAB_NAME));
			Host.RunFor(0.4f);
			Assert.True(widget.IsShowingNotification());
			Host.RunFor(0.2f);
			Assert.False(widget.IsShowingNotification());

			Restart();
			Assert.False(Holder().IsShowingNotification());
			Assert.Contains("coins", SaveDataManager.GetString("local_notifications", ""));
		}

		// J47: snapshots of a point and of a RectTransform read the matching screen rect (canvas
		// 1080x1920 on a 540x960 screen).
		[Fact]
		public void SnapshotsReadTheMatchingScreenRect()
		{
			UnityEngine.Screen.width = 540;
			UnityEngine.Screen.height = 960;
			ScreenManager.Instance.SetRootCanvas(m_canvas);

			Texture2D shot = null;
			SnapShot.TakeCanvasSnapshot(new Vector2(0.5f, 0.9f), t => shot = t);
			Assert.Equal(new Rect(0, 420, 540, 540), shot.readPixelsRect);

			RectTransform rect = new GameObject("Card", typeof(RectTransform)).GetComponent<RectTransform>();
			rect.SetParent(m_canvas.transform, false);
			rect.sizeDelta = new Vector2(200, 100);
			rect.localPosition = new Vector3(10, 20, 0);
			rect.localScale = new Vector3(2, 2, 1);
			SnapShot.TakeCanvasSnapshot(rect, t => shot = t);
			Assert.Equal(new Rect(175, 440, 200, 100), shot.readPixelsRect);
			Assert.Equal(200, shot.width);
		}
	}
}
