using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Events;
using Core.Utils;
using Evrario;
using Evrario.Market;
using GameServer;
using LanneVik;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using PurchaseResult = Evrario.Market.ProductManager.PurchaseResult;

namespace Tests
{
	// The market against the game server stand-in (stubs/GameServer/data: bank coin 100, inventory
	// trail_ice, products hat_red 50 coins, hat_gold 500 coins, store product no_ads).
	public class MarketTests
	{
		static string FreshPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "market-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		static void WaitFor(Func<bool> done)
		{
			for (int i = 0; i < 1000 && !done(); i++)
			{
				Host.Frame();
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		// A start as the boot makes it: sign-in, then the bank, the inventory and the products.
		static void Start(string path, StandInServer server)
		{
			Application.persistentDataPath = path;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
			Host.Reset();

			PlayerHandler.Instance.Touch();
			WaitFor(() => PlayerHandler.Instance.HasAuthPlayer());

			bool bankFetched = false;
			Action onBank = () => bankFetched = true;
			EvrarioEvents.BankFetched += onBank;
			BankManager.Instance.Touch();
			InventoryItemManager.Instance.Touch();
			ProductManager.Instance.Touch();
			WaitFor(() => bankFetched && ProductManager.Instance.GetStoreVerifiedProduct("no_ads") != null &&
				InventoryItemManager.Instance.HasInventory() && InventoryItemManager.Instance.GetInventoryItems() != null);
			EvrarioEvents.BankFetched -= onBank;
		}

		static PurchaseResult Buy(string productCode)
		{
			PurchaseResult result = PurchaseResult.NONE;
			ProductManager.Instance.BuyProduct(productCode, (product, r) => result = r);
			return result;
		}

		static bool Owns(string code)
		{
			return InventoryItemManager.Instance.GetPlayerOwnsInventoryItem(InventoryItemManager.Instance.GetInventoryItem(code));
		}

		// J19: the balance is the server bank plus the mutation history, floored at 0, and the
		// currencies answer sends the balance as a currency update.
		[Fact]
		public void BankBalanceIsServerBankPlusMutations()
		{
			int updated = -1;
			CurrencyEvents.CurrencyUpdateDelegate onUpdate = (balance) => updated = balance;
			CurrencyEvents.CurrencyUpdate += onUpdate;
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				WaitFor(() => updated == 100);
				Assert.Equal(100, BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS));

				MutationHistoryManager.Instance.DoBankTransaction(Currencies.CURRENCY_COINS, -130, "test");
				Assert.Equal(0, BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS));
				Assert.False(BankManager.Instance.CanAffordProduct(ProductManager.Instance.GetProduct("hat_red")));
			}
			CurrencyEvents.CurrencyUpdate -= onUpdate;
		}

		// J20: the catalogue answers queries by category, rarity, client id and group; ownership and
		// quantities come from the server inventory plus the mutation history.
		[Fact]
		public void InventoryCatalogueAndOwnership()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				InventoryItemManager items = InventoryItemManager.Instance;

				Assert.Equal(new[] { "hat_red", "hat_blue", "hat_gold" }, items.GetInventoryItemsByCategory("hats").ConvertAll((i) => i.code).ToArray());
				Assert.Equal("hat_gold", Assert.Single(items.GetInventoryItemsByRarity("COLLECTOR")).code);
				Assert.Equal("RARE", items.GetInventoryItemRarietyWithClientID("trail_fire").code);
				Assert.Equal("trails", items.GetInventoryItemGroupWithGroupID(items.GetInventoryItem("trail_ice").groupId).code);
				Assert.Equal("hat_red", items.GetProductFromInventoryItem(items.GetInventoryItemWithClientID("hat_red"), true).code);

				Assert.True(Owns("trail_ice"));
				Assert.False(Owns("trail_fire"));
				MutationHistoryManager.Instance.DoInventoryTransaction("trail_fire", 1);
				Assert.True(Owns("trail_fire"));
				Assert.Equal(1, items.GetPlayerInventoryQuantityOfInventoryItem(items.GetInventoryItem("trail_ice")));
				Assert.Equal(0, items.GetPlayerInventoryQuantityOfInventoryItem(items.GetInventoryItem("hat_red")));
			}
		}

		// J21: a coin purchase debits the bank and adds the item, also after a restart.
		[Fact]
		public void CoinPurchaseDebitsBankAndOwnsItemAfterRestart()
		{
			string path = FreshPath();
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(path, server);
				Assert.False(Owns("hat_red"));

				Assert.Equal(PurchaseResult.SUCCESS, Buy("hat_red"));
				Assert.Equal(50, BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS));
				Assert.True(Owns("hat_red"));

				Start(path, server);
				Assert.Equal(50, BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS));
				Assert.True(Owns("hat_red"));
			}
		}

		// J21: a product that costs more than the balance is refused and changes nothing.
		[Fact]
		public void CoinPurchaseThatCannotBeAffordedChangesNothing()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);

				Assert.Equal(PurchaseResult.CANNOT_AFFORD, Buy("hat_gold"));
				Assert.Equal(100, BankManager.Instance.GetCurrencyBalance(Currencies.CURRENCY_COINS));
				Assert.False(Owns("hat_gold"));
			}
		}

		// J22: the billing stand-in lists the store products but answers every purchase and restore
		// unpaid: the purchase ends in ERROR and nothing is owned or kept for restoring.
		[Fact]
		public void StorePurchaseEndsInErrorAndOwnsNothing()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				Start(FreshPath(), server);
				Assert.Equal("$0.99", ProductManager.Instance.GetNoAdsProduct().localizedPrice);

				Assert.Equal(PurchaseResult.ERROR, Buy("no_ads"));
				Assert.False(ProductManager.Instance.HasPurchasedNoAds());
				Assert.False(Owns("no_ads"));
				Assert.False(PlayerPrefs.HasKey("products_restore"));

				PurchaseResult restored = PurchaseResult.NONE;
				ProductManager.Instance.RestorePurchases((product, r) => restored = r);
				Assert.Equal(PurchaseResult.ERROR, restored);
				Assert.False(ProductManager.Instance.HasPurchasedNoAds());
			}
		}

		// J22: when a test lets one store purchase succeed, it is kept for restoring until the server
		// has verified its receipt; from then on the server's inventory holds it, at the next start too.
		[Fact]
		public void PaidStorePurchaseIsKeptUntilTheServerVerifiesIt()
		{
			using (StandInServer server = StandInServer.Start(StandInServer.GetFreePort()))
			{
				string path = FreshPath();
				Start(path, server);

				BillingStandIn.LetNextPurchaseSucceed();
				Assert.Equal(PurchaseResult.SUCCESS, Buy("no_ads"));
				Assert.True(ProductManager.Instance.HasPurchasedNoAds());
				Assert.Contains("no_ads", PlayerPrefs.GetString("products_restore", string.Empty));

				WaitFor(() => !PlayerPrefs.HasKey("products_restore"));
				Assert.Contains(server.Received, (r) => r.Path.Contains("purchases/app-store-product"));

				Start(path, server);
				WaitFor(() => ProductManager.Instance.HasPurchasedNoAds());
			}
		}

		// A boot that counts itself and then tries the subscription pop up, as Bootstrap does.
		static bool BootShowsSubscriptionPopUp(string path, bool subscriptionsOn)
		{
			Application.persistentDataPath = path;
			Host.Reset();
			GameSettings.SubscriptionSettings settings = GameSettingsManager.Instance.GetGameSettings().subscriptionSettings;
			settings.subscriptionEnabled = subscriptionsOn;
			settings.subscriptionEnabledAndroid = true;
			settings.fullScreenSettings.showBootFullScreenPopUpAfterXBoots = 2;
			settings.fullScreenSettings.showBootFullScreenPopUpEveryYBoots = 2;
			UseStatsManager.Instance.Touch();
			SubscriptionManager.Instance.TryShowFullScreenPopUp();
			return UnityEngine.Object.FindObjectOfType<PopupBase>() != null;
		}

		// The boot's subscription pop up shows from boot X on every Y boots, and never while
		// subscriptions are off in the settings.
		[Fact]
		public void SubscriptionPopUpShowsOnItsBootsOnlyWhileOn()
		{
			string path = FreshPath();
			Assert.Equal(new[] { false, true, false, true, false },
				new[] { true, true, true, true, true }.Select((on) => BootShowsSubscriptionPopUp(path, on)).ToArray());
			Assert.False(BootShowsSubscriptionPopUp(path, false));
		}
	}
}
