using System;
using System.Collections;
using System.IO;
using Core.Events;
using Core.Utils;
using Evrario;
using LanneVik;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SaveDataTests
	{
		static string FreshPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "savedata-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			Restart(path);
			return path;
		}

		// A restart: every scene object goes (SaveDataManager too), the files stay on disk.
		static void Restart(string path)
		{
			Application.persistentDataPath = path;
			Host.Reset();
		}

		static string BucketFile(string path, string bucketKey)
		{
			return File.ReadAllText(Path.Combine(path, "SaveData", bucketKey + ".json"));
		}

		// J05 (this machine) and J41: values go to the bucket that registered their key, others to the
		// default bucket, and a restart reads the same values back; the vendor id is made once.
		[Fact]
		public void ValuesLiveInTheirBucketAndSurviveARestart()
		{
			string path = FreshPath();
			SaveDataManager.Instance.Touch();
			SaveDataManager.SetBool("haptic_enabled", false);
			SaveDataManager.SetInt("repeat_shown_count", "offer1", 3);
			SaveDataManager.SetLong("number_of_prize_unlocks", 5000000000L);
			SaveDataManager.SetString("already_seen", "{\"a\":true}");
			SaveDataManager.SetBool("agreed_", "v2", true);
			SaveDataManager.SetInt("objectiveAccumulation", "Q1coins", 4);
			SaveDataManager.DeleteKey("objectiveAccumulation", "Q1coins");
			string vendorId = VendorId.get();

			Assert.Contains("haptic_enabled", BucketFile(path, "BUCKET_HAPTIC_MANAGER"));
			Assert.Contains("repeat_shown_countoffer1", BucketFile(path, "BUCKET_SPECIAL_OFFER"));
			Assert.Contains("agreed_v2", BucketFile(path, "BUCKET_DEFAULT"));

			Restart(path);
			Assert.False(SaveDataManager.GetBool("haptic_enabled", true));
			Assert.Equal(3, SaveDataManager.GetInt("repeat_shown_count", "offer1", 0));
			Assert.Equal(0, SaveDataManager.GetInt("repeat_shown_count", "offer2", 0));
			Assert.Equal(5000000000L, SaveDataManager.GetLong("number_of_prize_unlocks", 0));
			Assert.Equal("{\"a\":true}", SaveDataManager.GetString("already_seen", null));
			Assert.True(SaveDataManager.GetBool("agreed_", "v2", false));
			Assert.Equal(-1, SaveDataManager.GetInt("objectiveAccumulation", "Q1coins", -1));
			Assert.Equal(32, vendorId.Length);
			Assert.Equal(vendorId, VendorId.get());
		}

		// J05: BucketSpecialOffer moves the counters of older saves to stats_ keys at the start and
		// drops them from its own file.
		[Fact]
		public void OldSpecialOfferCountersMoveToStatsKeys()
		{
			string path = FreshPath();
			Directory.CreateDirectory(Path.Combine(path, "SaveData"));
			File.WriteAllText(Path.Combine(path, "SaveData", "BUCKET_SPECIAL_OFFER.json"),
				"{\"session_count\":4,\"boot_count\":7,\"install_time\":1700000000000,\"last_offer_time\":9}");
			Restart(path);

			Assert.Equal(4, SaveDataManager.GetInt("stats_session_count", 0));
			Assert.Equal(7, SaveDataManager.GetInt("stats_boot_count", 0));
			Assert.Equal(1700000000000L, SaveDataManager.GetLong("stats_install_time", 0));
			Assert.Equal(-1, SaveDataManager.GetInt("session_count", -1));
			Assert.Equal(9L, SaveDataManager.GetLong("last_offer_time", 0));
			Assert.DoesNotContain("session_count", BucketFile(path, "BUCKET_SPECIAL_OFFER").Replace("stats_session_count", ""));
			Assert.Contains("stats_session_count", BucketFile(path, "BUCKET_DEFAULT"));
		}

		// J06: documents fill from the server's JSON (nested objects, arrays, dictionaries, an untyped
		// Hashtable) and give the same JSON back.
		[Fact]
		public void DocumentsMapFromServerJsonAndBack()
		{
			FreshPath();
			string json = "{\"object_id\":\"so1\",\"product_code\":\"coins_100\",\"locations\":[\"shop\",\"boot\"]," +
				"\"triggers\":[{\"condition_type\":\"boots\",\"value\":3000000000}],\"repeat_count\":2,\"cooldown_timer\":60000}";
			ProductSpecialOffer offer = ServerObjectBase.Create<ProductSpecialOffer>((Hashtable)JSON.JsonDecode(json));
			Assert.Equal("so1", offer.objectID);
			Assert.Equal(new[] { "shop", "boot" }, offer.locations);
			Assert.Equal(3000000000L, offer.triggers[0].value);
			Assert.Equal(60000L, offer.cooldownTimer);

			ProductSpecialOffer copy = ServerObjectBase.Create<ProductSpecialOffer>((Hashtable)JSON.JsonDecode(JSON.JsonEncode(offer.GenerateHashTable())));
			Assert.Equal("coins_100", copy.productCode);
			Assert.Equal("boots", copy.triggers[0].conditionType);
			Assert.Equal(2, copy.repeatCount);

			Inventory inventory = ServerObjectBase.Create<Inventory>((Hashtable)JSON.JsonDecode("{\"player_id\":\"p1\",\"balances\":{\"car_red\":2}}"));
			Assert.Equal(2, inventory.GetInventoryItemBalance("car_red"));

			CrossPromotionLocationInfo location = ServerObjectBase.Create<CrossPromotionLocationInfo>((Hashtable)JSON.JsonDecode("{\"name\":\"BANNER\",\"show_ads\":true,\"custom_settings\":{\"max_shows\":3}}"));
			Assert.True(location.showAds);
			Assert.Equal(3, location.GetIntParam("max_shows"));

			// A game's own settings document keeps the base settings' mappings.
			WantedServerObject.CarDataGameSettings carSettings = ServerObjectBase.Create<WantedServerObject.CarDataGameSettings>(
				(Hashtable)JSON.JsonDecode("{\"gameID\":\"g\",\"playerHealth\":2.5,\"slowDeviceCheckSettings\":{\"slowDeviceFrameThreshold\":20}}"));
			Assert.Equal(2.5f, carSettings.playerHealth);
			Assert.Equal(20, carSettings.slowDeviceCheckSettings.slowDeviceFrameThreshold);
			Assert.Equal(100, carSettings.slowDeviceCheckSettings.slowDeviceFrameCountTest);

			// Android ad settings come from their own key and serve Android only; a group's consumable
			// flag is read.
			GameSettings settings = ServerObjectBase.Create<GameSettings>((Hashtable)JSON.JsonDecode(
				"{\"adSettings\":{\"interstitialStartDelay\":1},\"adSettingsAndroid\":{\"interstitialStartDelay\":2}}"));
			Assert.Equal(1L, settings.adSettings.interstitialStartDelay);
			Assert.Equal(2L, settings.adSettingsAndroid.interstitialStartDelay);
			Application.platform = RuntimePlatform.IPhonePlayer;
			GameSettings.AdSettings onIPhone = settings.GetAdSettings();
			Application.platform = RuntimePlatform.Android;
			Assert.Same(settings.adSettings, onIPhone);
			Assert.Same(settings.adSettingsAndroid, settings.GetAdSettings());
			Assert.True(ServerObjectBase.Create<InventoryGroup>((Hashtable)JSON.JsonDecode("{\"name\":\"Hats\",\"consumable\":true}")).consumable);

			// Every document's mappings name a field.
			int errors = 0;
			Application.LogCallback onLog = (message, stack, type) => { if (type != LogType.Log) errors++; };
			Application.logMessageReceived += onLog;
			ServerObjectBase.SetAllMappingsShouldNowBeCreated(true);
			Application.logMessageReceived -= onLog;
			Assert.Equal(0, errors);

			// Only the mappings marked for the server are sent: a consent element, not the settings.
			GDPRConsentRecord.Element consent = new GDPRConsentRecord.Element { consentID = "ads", status = "agreed", deviceTime = 5 };
			Assert.Equal(3, consent.GenerateHashTable(true).Count);
			Assert.Empty(new GameSettings.SlowDeviceCheckSettings().GenerateHashTable(true));
		}

		// J06: settings replace the current ones only when they are this game's and not older.
		[Fact]
		public void GameSettingsAreNewerOnlyForTheSameGame()
		{
			FreshPath();
			string gameId = Server.Instance.AuthDetails.authGameId;
			GameSettings current = new GameSettings { gameID = gameId, updated = 10 };

			Assert.True(new GameSettings { gameID = gameId, updated = 20 }.IsNewer(current));
			Assert.False(new GameSettings { gameID = gameId, updated = 5 }.IsNewer(current));
			Assert.False(new GameSettings { gameID = gameId + "-other", updated = 20 }.IsNewer(current));
		}

		// J40: the check measures the settings' number of frames, saves the result and says so.
		[Fact]
		public void SlowDeviceCheckMeasuresFramesAndSavesTheResult()
		{
			FreshPath();
			int checkedEvents = 0;
			GeneralEvents.GeneralEventDelegate handler = () => checkedEvents++;
			GeneralEvents.SlowDeviceChecked += handler;
			try
			{
				Host.Frame(0.04f);
				SlowDeviceCheck.StartCheck(true);
				Assert.False(SlowDeviceCheck.IsCheckNeeded());

				// 25 frames a second, below the threshold of 28, from the first frame measured.
				Host.Frames(99, 0.04f);
				Assert.Equal(0, checkedEvents);
				Host.Frames(2, 0.04f);
				Assert.Equal(1, checkedEvents);
				Assert.True(SlowDeviceCheck.IsSlowDevice());
				Assert.Equal(0, PlayerPrefs.GetInt("device_speed_check", -1));
				Assert.Equal(28, PlayerPrefs.GetInt("device_speed_framerate", -1));

				SlowDeviceCheck.Disable();
				Assert.False(SlowDeviceCheck.IsSlowDevice());
			}
			finally
			{
				GeneralEvents.SlowDeviceChecked -= handler;
			}
		}
	}
}
