using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Core.AssetDownload;
using Core.Audio;
using Core.Events;
using Core.Utils;
using Evrario;
using GameServer;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
	// Cross promotion, downloads and postcards against the game server stand-in
	// (stubs/GameServer/data: cross-promotion.json, postcards.json, files/crosspromo, files/postcards).
	public class CrossPromotionTests
	{
		const string TRAILER = "files/crosspromo/trailer.mp4";

		static string FreshPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "crosspromo-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		// Downloads finish on background tasks: frames run with a pause between them.
		static void WaitFor(Func<bool> done, float dt = 1f / 60f)
		{
			for (int i = 0; i < 3000 && !done(); i++)
			{
				Host.Frame(dt);
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		// A start of the game: a signed-in player, then the cross promotion data.
		static void Start(string path, StandInServer server)
		{
			Application.persistentDataPath = path;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
			Host.Reset();
			PlayerHandler.Instance.Touch();
			WaitFor(() => PlayerHandler.Instance.HasAuthPlayer());
		}

		static CrossPromotionLocation Location(string name)
		{
			WaitFor(() => CrossPromotionManager.Instance.GetLocationSettings(name) != null);
			return CrossPromotionManager.Instance.GetLocationSettings(name);
		}

		static int Downloads(StandInServer server, string path)
		{
			return server.Received.Count(r => r.Path == path);
		}

		// The scene's wiring of a serialized field.
		static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}

		// J11: the locations and their ads come from SysaLia.CrossPromotion's answer; a location the
		// server turned off or did not send cannot show.
		[Fact]
		public void LocationsComeFromTheServerAnswer()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				CrossPromotionLocation banner = Location(CrossPromotionLocations.BANNER);

				Assert.True(CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.BANNER));
				Assert.Equal("banner_racer", banner.GetAd().name);
				Assert.Equal(3000L, banner.GetTimer());
				Assert.True(banner.Muted);
				Assert.False(CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.BOOT_INTERS));
				Assert.Null(CrossPromotionManager.Instance.GetLocationSettings("nowhere"));
			}
		}

		// J32: an ambient location with image ads shows the first for its timer (2 s), then the
		// next; a press opens the shown ad's action URL. Started offline, it shows once re-enabled
		// online.
		[Fact]
		public void AmbientShowsImageAdForItsTimerThenTheNext()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				Location("ambient_menu");

				GameObject root = new GameObject("Ambient");
				GameObject visual = new GameObject("Visual");
				visual.transform.SetParent(root.transform);
				RawImage image = visual.AddComponent<RawImage>();
				CrossPromotion crossPromotion = root.AddComponent<CrossPromotion>();
				SetField(crossPromotion, "m_image", image);
				SetField(crossPromotion, "m_visualContainer", visual);
				CrossPromotionAmbient ambient = root.AddComponent<CrossPromotionAmbient>();
				ambient.Init("ambient_menu", "menu");
				Application.internetReachability = NetworkReachability.NotReachable;
				Host.Frames(5);
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				Assert.False(visual.activeSelf);
				root.SetActive(false);
				root.SetActive(true);

				WaitFor(() => visual.activeSelf && image.texture != null);
				float shownAt = Time.time;
				Assert.Equal(64, image.texture.width);
				Assert.Equal("ambient_a", crossPromotion.GetCurrentAdAnalyticName());

				Host.RunFor(1.5f);
				Assert.Equal("ambient_a", crossPromotion.GetCurrentAdAnalyticName());

				WaitFor(() => visual.activeSelf && image.texture != null && image.texture.width == 32);
				Assert.True(Time.time - shownAt >= 2f);
				Assert.Equal("ambient_b", crossPromotion.GetCurrentAdAnalyticName());

				ambient.PressedButton();
				Assert.Equal("market://details?id=com.example.puzzle", Application.openedURLs.Last());
			}
		}

		// J32: once its video is cached, the ad plays the video (its sound routed for an unmuted location)
		// instead of the image, fading in, and plays it again for its loop count.
		[Fact]
		public void AmbientPlaysCachedVideoAndLoops()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				AudioManager.Instantiate();
				CrossPromotionLocation location = Location(CrossPromotionLocations.INTERSTITIAL);
				WaitFor(() => location.GetVideoPath() != null);

				GameObject root = new GameObject("Ambient");
				RawImage image = root.AddComponent<RawImage>();
				CrossPromotion crossPromotion = root.AddComponent<CrossPromotion>();
				SetField(crossPromotion, "m_image", image);
				root.AddComponent<CrossPromotionAmbient>().Init(CrossPromotionLocations.INTERSTITIAL, "menu");

				WaitFor(() => root.GetComponent<VideoPlayer>() != null && root.GetComponent<VideoPlayer>().isPlaying);
				VideoPlayer player = root.GetComponent<VideoPlayer>();
				Assert.Equal(location.GetVideoPath(), player.url);
				Assert.Same(player.texture, image.texture);
				Assert.Equal(VideoAudioOutputMode.AudioSource, player.audioOutputMode);
				Assert.NotNull(root.GetComponent<AudioSource>());
				Assert.True(image.color.a < 1f);
				WaitFor(() => player.frame > 30);
				Assert.Equal(1f, image.color.a);

				WaitFor(() => player == null);
				// The new player reads the video on a worker thread before it plays.
				WaitFor(() => root.GetComponent<VideoPlayer>().isPlaying);

				// A single play, then another on the same component: the second has its sound too.
				GameObject single = new GameObject("Single");
				CrossPromotion once = single.AddComponent<CrossPromotion>();
				SetField(once, "m_image", single.AddComponent<RawImage>());
				once.Initialize(CrossPromotionLocations.INTERSTITIAL);
				int played = 0;
				once.PlayAd(() => played++, null, false);
				WaitFor(() => played == 1);
				once.PlayAd(() => played++, null, false);
				WaitFor(() => single.GetComponent<VideoPlayer>().isPlaying);
				Assert.NotNull(single.GetComponent<AudioSource>());
				WaitFor(() => played == 2);
			}
		}

		// J32 rule: the ambient location (boots_between 1) keeps showing for the rest of a boot in
		// which it showed, then skips one boot.
		[Fact]
		public void AmbientLocationSkipsOneBootAfterShowing()
		{
			string path = FreshPath();
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				bool[] canShow = new bool[3];
				for (int boot = 0; boot < 3; boot++)
				{
					Start(path, server);
					CrossPromotionLocation location = Location("ambient_menu");
					canShow[boot] = location.CanShow_BootsBetween();
					if (canShow[boot])
					{
						location.UpdateAd();
						Assert.True(location.CanShow_BootsBetween());
					}
				}
				Assert.Equal(new[] { true, false, true }, canShow);
			}
		}

		// J33: the banner location refuses one chance in two (ads_between 1); a shown banner sits on
		// the canvas for its ad's time, calls played and goes; ads becoming unavailable remove a
		// banner without a callback.
		[Fact]
		public void BannerShowsOnTheCanvasAndGoesWhenAdsBecomeUnavailable()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				Location(CrossPromotionLocations.BANNER);
				Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
				MonoSingleton<ScreenManager>.Instance.SetRootCanvas(canvas);
				CrossPromotionBanner.ConfigureCrossPromotionBannerAds(CrossPromotionLocations.BANNER);

				Assert.False(CrossPromotionBanner.CanShowCrossPromotionBanner());
				Assert.True(CrossPromotionBanner.CanShowCrossPromotionBanner());

				int played = 0, failed = 0;
				CrossPromotionBanner.ShowCrossPromotionBanner(() => played++, () => failed++);
				Assert.Equal(1, canvas.transform.childCount);
				Transform banner = canvas.transform.GetChild(0);
				RawImage image = banner.Find("Visual/Image").GetComponent<RawImage>();
				WaitFor(() => image.texture != null && image.gameObject.activeInHierarchy);
				Assert.Equal(0, played);

				WaitFor(() => played == 1, 0.05f);
				Host.Frame();
				Assert.True(banner == null);
				Assert.Equal(0, failed);
				// The shown banner counted as the show: the next chance is refused again.
				Assert.False(CrossPromotionBanner.CanShowCrossPromotionBanner());

				CrossPromotionBanner.ShowCrossPromotionBanner(() => played++, () => failed++);
				Host.Frame();
				AdEvents.SendAdsAvailableEvent(false);
				Host.Frame();
				Assert.Equal(0, canvas.transform.childCount);
				Assert.Equal(1, played);
				Assert.Equal(0, failed);
			}
		}

		// J34: a video is downloaded once; after a restart it is found in the cache list on disk;
		// an expired entry is deleted with its file at the next start.
		[Fact]
		public void VideoIsDownloadedOnceAndCachedAcrossRestarts()
		{
			string path = FreshPath();
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(path, server);
				CrossPromotionLocation location = Location(CrossPromotionLocations.INTERSTITIAL);
				Assert.Null(location.GetVideoPath());
				WaitFor(() => location.GetVideoPath() != null);
				string videoFile = location.GetVideoPath();
				Assert.True(File.Exists(videoFile));
				Assert.Equal(1, Downloads(server, TRAILER));

				Start(path, server);
				location = Location(CrossPromotionLocations.INTERSTITIAL);
				Assert.Equal(videoFile, location.GetVideoPath());
				Host.Frames(10);
				Assert.Equal(1, Downloads(server, TRAILER));

				// Three days and more after the download the entry has expired.
				string list = Path.Combine(path, "crossPromoCachedList");
				File.WriteAllText(list, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(list), "\"timeStamp\"\\s*:\\s*\\d+", "\"timeStamp\":1"));
				Start(path, server);
				CrossPromotionManager.Instance.Touch();
				Assert.False(File.Exists(videoFile));
			}
		}

		// J35: a bundle's main asset is fetched by URL and version, then answered from the kept
		// bundle, with the same type check; another version is downloaded again and refused for a
		// wrong asset type; two fetches at once both answer; a game object with no asset type is
		// refused; delete.
		[Fact]
		public void AssetIsFetchedByUrlAndVersion()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				string url = server.BaseUrl + "files/postcards/welcome.bundle";
				UnityEngine.Object asset = null;
				string failedUrl = null;
				AssetDownloadManager manager = AssetDownloadManager.Instance;

				manager.FetchAsset(url, "DEFAULT", 5f, string.Empty, (u, a) => asset = a, (u) => failedUrl = u);
				WaitFor(() => asset != null || failedUrl != null, 0.001f);
				Assert.Equal("WelcomePostcard", asset.name);
				Assert.NotNull(((GameObject)asset).GetComponent<Postcard>());

				asset = null;
				manager.FetchAsset(url, "DEFAULT", 5f, "Main", (u, a) => asset = a, (u) => failedUrl = u);
				Assert.NotNull(asset);
				Assert.Equal(1, Downloads(server, "files/postcards/welcome.bundle"));
				manager.FetchAsset(url, "VIDEO", 5f, "Main", (u, a) => asset = null, (u) => failedUrl = u);
				Assert.Equal(url, failedUrl);
				failedUrl = null;

				manager.FetchAsset(url, "VIDEO", 5f, string.Empty, (u, a) => asset = null, (u) => failedUrl = u, 2);
				WaitFor(() => failedUrl != null, 0.001f);
				Assert.Equal(url, failedUrl);
				Assert.Equal(2, Downloads(server, "files/postcards/welcome.bundle"));

				int answers = 0;
				manager.FetchAsset(url, "DEFAULT", 5f, string.Empty, (u, a) => answers++, (u) => answers += 10, 3);
				manager.FetchAsset(url, "DEFAULT", 5f, string.Empty, (u, a) => answers++, (u) => answers += 10, 3);
				WaitFor(() => answers >= 2, 0.001f);
				Assert.Equal(2, answers);

				string plain = Path.Combine(FreshPath(), "plain.bundle");
				File.WriteAllText(plain, "{ \"assets\": { \"Plain\": { \"name\": \"Plain\", \"components\": [ { \"type\": \"UnityEngine.RectTransform\" } ] } } }");
				string plainUrl = new Uri(plain).AbsoluteUri;
				failedUrl = null;
				manager.FetchAsset(plainUrl, "DEFAULT", 5f, string.Empty, (u, a) => answers++, (u) => failedUrl = u);
				WaitFor(() => failedUrl != null || answers > 2, 0.001f);
				Assert.Equal(plainUrl, failedUrl);

				Assert.True(manager.DeleteAssetBundle(url, 1));
				Assert.False(manager.DeleteAssetBundle(url, 1));
			}
		}

		// J36: the postcard within its period shows once under the given parent, the one past its
		// period never; after a restart the seen postcard does not show again, an unseen one does.
		[Fact]
		public void PostcardShowsOnceAndNotAgainAfterRestart()
		{
			string path = FreshPath();
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(path, server);
				Transform boot = new GameObject("Boot").transform;
				// Tried at each frame: the postcards arrive from the server some frames after the start.
				WaitFor(() => { PostcardManager.Instance.TryToShowMessage(PostcardManager.Location.BOOT, boot); return boot.childCount > 0; }, 0.001f);
				Host.Frames(20, 0.001f);
				PostcardManager.Instance.TryToShowMessage(PostcardManager.Location.BOOT, boot);
				Host.Frames(20, 0.001f);
				Assert.Equal(1, boot.childCount);
				Postcard postcard = boot.GetChild(0).GetComponent<Postcard>();
				Assert.Equal("WelcomePostcard(Clone)", postcard.name);
				postcard.OnContinuePressed();
				Host.Frame();
				Assert.Equal(0, boot.childCount);
				Assert.Equal(0, Downloads(server, "files/postcards/old_news.bundle"));

				Start(path, server);
				boot = new GameObject("Boot").transform;
				Transform afterPlay = new GameObject("AfterPlay").transform;
				WaitFor(() =>
				{
					PostcardManager.Instance.TryToShowMessage(PostcardManager.Location.BOOT, boot);
					PostcardManager.Instance.TryToShowMessage(PostcardManager.Location.AFTER_PLAY, afterPlay);
					return afterPlay.childCount > 0;
				}, 0.001f);
				Assert.False(Host.RunUntil(() => boot.childCount > 0, 100, 0.001f));
			}
		}
	}
}
