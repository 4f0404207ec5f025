using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using Core;
using Core.Utils;
using Evrario;
using GameServer;
using SysaLia;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The server client (Evrario.Server, PlayerHandler, SysaLia's requests) against the stand-in game
	// server, started in-process on a free port with GAME_SERVER_URL pointing at it.
	public class ServerTests : IDisposable
	{
		StandInServer m_server;
		readonly int m_port = StandInServer.GetFreePort();
		readonly string m_path = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));

		public ServerTests()
		{
			m_server = StandInServer.Start(m_port);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.BaseUrl);
			Directory.CreateDirectory(m_path);
			Application.persistentDataPath = m_path;
			Host.Reset();
		}

		public void Dispose()
		{
			m_server.Dispose();
		}

		// Frames until the condition holds, giving the HTTP round trips real time (at most 10 s).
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

		void SignIn()
		{
			PlayerHandler.Instance.Touch();
			Assert.True(Until(() => PlayerHandler.Instance.HasAuthPlayer()));
		}

		int Count(string path)
		{
			return m_server.Received.Count(r => r.Path == path);
		}

		// J12: a request carries the UTC offset and, without a signed-in player, only uses the cache
		// (nothing reaches the server, the error callback says so); RequestData goes to JSON and back.
		[Fact]
		public void RequestsWithoutAPlayerOnlyUseTheCache()
		{
			Request request = new Request();
			Assert.Equal((long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMilliseconds, request.utcOffset);
			Assert.True(request.onlyUseCache);

			request.requestData.args.Add("code", new ArrayList { "weekly" });
			request.requestData.uri = "high-score";
			RequestData copy = new RequestData();
			copy.FromHashtable(JSON.JsonDecode(request.requestData.GetJson()) as Hashtable);
			Assert.Equal(request.requestData.time, copy.time);
			Assert.Equal("high-score", copy.uri);
			Assert.Equal("weekly", ((ArrayList)copy.args["code"])[0]);

			Hashtable error = null;
			Leaderboard.RequestLeaderboardScore(new Leaderboard.GetLeaderboard(new[] { "weekly" }), e => error = e, r => { }, r => { });
			Assert.True(Until(() => error != null));
			Assert.Equal(0, (int)error["code"]);
			Assert.Equal(0, Count("high-score"));
		}

		// J07 and sign-in: the first start signs in (the stand-in hands out a player id), then the game
		// settings come from the server; the next start has the same player and the kept settings at
		// once, with the server gone.
		[Fact]
		public void GameSettingsComeFromTheServerThenFromTheCache()
		{
			GameSettingsManager.Instance.Touch();
			Assert.Equal("default", GameSettingsManager.Instance.GetGameSettings().abGroup);
			SignIn();
			Assert.True(Until(() => GameSettingsManager.Instance.GetGameSettings().abGroup == "A"));
			string playerId = Server.Instance.AuthDetails.authPlayerId;
			Server.Instance.FlushQueue();

			m_server.Dispose();
			Host.Reset();
			GameSettingsManager.Instance.Touch();
			Assert.Equal("A", GameSettingsManager.Instance.GetGameSettings().abGroup);
			Assert.True(GameSettingsManager.Instance.GetGameSettings().saveDataManagerSettings.sendDataToServer);
			Assert.Equal(playerId, Server.Instance.AuthDetails.authPlayerId);
		}

		// J08: player game storage per bucket (of two saves in one frame, the later one kept), the
		// legacy storage cleared and loaded back.
		[Fact]
		public void PlayerGameStorageKeepsEachBucket()
		{
			SignIn();
			// The first save is slow to be stored, as on a busy server that takes requests at once.
			ThreadPool.SetMinThreads(8, 8);
			m_server.OnRequest = r => { if (r.Body.Contains("\"coins\":4")) Thread.Sleep(300); };
			int saved = 0;
			GameStorage.SavePlayerGameStorage(new GameStorage.StorageSaveOptions(new Hashtable { { "coins", 4 } }, "BUCKET_BANK"), e => { }, r => saved++);
			GameStorage.SavePlayerGameStorage(new GameStorage.StorageSaveOptions(new Hashtable { { "coins", 5 } }, "BUCKET_BANK"), e => { }, r => saved++);
			Assert.True(Until(() => saved == 2));

			LanneVik.GameStorage bank = null;
			int otherHits = -1;
			GameStorage.LoadPlayerGameStorage(new GameStorage.StorageLoadOptions("BUCKET_BANK"), e => { }, r => bank = r.GetHitFromIndex<LanneVik.GameStorage>(0));
			GameStorage.LoadPlayerGameStorage(new GameStorage.StorageLoadOptions("BUCKET_HAPTIC"), e => { }, r => otherHits = r.GetNumHits());
			Assert.True(Until(() => bank != null && otherHits >= 0));
			Assert.Equal(5, bank.data["coins"]);
			Assert.Equal("BUCKET_BANK", bank.storageKey);
			Assert.Equal(0, otherHits);

			LanneVik.GameStorage legacy = null;
			GameStorage.ClearLegacyPlayerGameStorage(e => { }, r => GameStorage.LoadLegacyPlayerGameStorage(new BaseOptions(), e => { }, l => legacy = l.GetHitFromIndex<LanneVik.GameStorage>(0)));
			Assert.True(Until(() => legacy != null));
			Assert.Equal(true, legacy.data[GameStorage.LECACY_DATA_CLEARED]);
		}

		// J05 (server part): with the server's settings saying so, SaveDataManager merges the server's
		// copy of a bucket at the start (the bank keeps the greater amount) and sends changed buckets.
		[Fact]
		public void SaveDataMergesAndSendsBucketsThroughTheServer()
		{
			GameSettingsManager.Instance.Touch();
			SignIn();
			Assert.True(Until(() => GameSettingsManager.Instance.GetGameSettings().abGroup == "A"));
			bool saved = false;
			GameStorage.SavePlayerGameStorage(new GameStorage.StorageSaveOptions(new Hashtable { { BucketBank.BANK_CURRENCY_AMMOUNT + "0", 25 } }, "BUCKET_BANK"), e => { }, r => saved = true);
			Assert.True(Until(() => saved));
			Server.Instance.FlushQueue();

			Host.Reset();
			GameSettingsManager.Instance.Touch();
			SaveDataManager.Instance.Touch();
			Assert.True(Until(() => SaveDataManager.GetInt(BucketBank.BANK_CURRENCY_AMMOUNT, "0", 0) == 25));

			SaveDataManager.SetInt(BucketBank.BANK_CURRENCY_AMMOUNT, "0", 30);
			SaveDataManager.Instance.Save(true);
			Assert.True(Until(() => m_server.Received.Any(r => r.Path == "player-game-multi-storage/BUCKET_BANK" && r.Method == "PUT" && r.Body.Contains("30"))));
		}

		// J09: posted scores come back for their code, each player's best kept.
		[Fact]
		public void LeaderboardAnswersThePostedBest()
		{
			SignIn();
			int posted = 0;
			Leaderboard.PostLeaderboardScore(new Leaderboard.PostLeaderboard(120, new[] { "weekly" }), e => { }, r => posted++, null);
			Leaderboard.PostLeaderboardScore(new Leaderboard.PostLeaderboard(80, new[] { "weekly" }), e => { }, r => posted++, null);
			Assert.True(Until(() => posted == 2));

			LanneVik.HighScoreObject best = null;
			Leaderboard.RequestLeaderboardScore(new Leaderboard.GetLeaderboard(new[] { "weekly" }), e => { }, r => best = r.GetHitFromIndex<LanneVik.HighScoreObject>(0), null);
			Assert.True(Until(() => best != null));
			Assert.Equal(120, best.score);
			Assert.Equal("weekly", best.code);
			Assert.Equal(Server.Instance.AuthDetails.authPlayerId, best.playerId);
		}

		// J10: analytics events are posted; sent while the server is unreachable they wait on disk and
		// go at the next start.
		[Fact]
		public void AnalyticsEventsReachTheServerEvenAfterAnOutage()
		{
			SignIn();
			bool sent = false;
			EvrarioAnalytics.Send(new EvrarioAnalytics.AnalyticsOptions(new ArrayList { new Hashtable { { "name", "level_up" } } }), e => { }, r => sent = true);
			Assert.True(Until(() => sent));
			Assert.Contains(m_server.Received, r => r.Path == "analytics_events" && r.Body.Contains("level_up"));

			m_server.Dispose();
			Hashtable error = null;
			EvrarioAnalytics.Send(new EvrarioAnalytics.AnalyticsOptions(new ArrayList { new Hashtable { { "name", "offline_event" } } }, true), e => error = e, r => { });
			Assert.True(Until(() => error != null));
			Assert.Equal(0, (int)error["code"]);

			m_server = StandInServer.Start(m_port);
			Host.Reset();
			Server.Instance.Touch();
			Assert.True(Until(() => m_server.Received.Any(r => r.Path == "analytics_events" && r.Body.Contains("offline_event") && r.Body.Contains("force_record_analytics"))));
		}

		// A kept answer younger than the request's cache time-out is used without asking the server.
		[Fact]
		public void AFreshKeptAnswerSavesTheServerCall()
		{
			SignIn();
			int answers = 0;
			Leaderboard.GetLeaderboard options = new Leaderboard.GetLeaderboard(new[] { "daily" }) { cacheTimeOut = 60000 };
			Leaderboard.RequestLeaderboardScore(options, e => { }, r => answers++, r => answers++);
			Assert.True(Until(() => answers == 1));

			Leaderboard.RequestLeaderboardScore(options, e => { }, r => answers++, r => answers++);
			// Answers come in the order requests were sent: once a later one is answered, the kept one
			// would have reached the server too.
			bool later = false;
			Leaderboard.RequestLeaderboardScore(new Leaderboard.GetLeaderboard(new[] { "weekly" }), e => { }, r => later = true, null);
			Assert.True(Until(() => later));
			Assert.Equal(2, answers);
			Assert.Equal(2, Count("high-score"));
		}

		// The server's refusal reaches the error callback with its code (an int), and nothing is kept.
		[Fact]
		public void ARefusalReachesTheErrorCallbackWithItsCode()
		{
			SignIn();
			m_server.FailNext("high-score", 403);
			Hashtable error = null;
			Leaderboard.RequestLeaderboardScore(new Leaderboard.GetLeaderboard(), e => error = e, r => { }, r => { });
			Assert.True(Until(() => error != null));
			Assert.Equal(403, (int)error["code"]);
		}
	}
}
