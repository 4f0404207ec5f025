using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Ads;
using Core.Events;
using Core.Utils;
using Core.XP;
using Evrario;
using Evrario.Market;
using GameServer;
using LanneVik;
using Tests.AudioAds;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using PurchaseResult = Evrario.Market.ProductManager.PurchaseResult;

namespace Tests.XP
{
	// XP, customise screens and the special offer against the game server stand-in. Themed items
	// (src/Resources/InventoryItems): hat_red (theme default), hat_blue, hat_gold, trail_fire and the
	// owned trail_ice; levels need 100, 200, 300 XP.
	public class XPTests : IDisposable
	{
		readonly StandInServer m_server = StandInServer.Start(StandInServer.GetFreePort());
		readonly Canvas m_canvas;

		// A start as the boot makes it: sign-in, catalogue, inventory, products, a rewarded video.
		public XPTests()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.BaseUrl);
			Kit.Start();
			m_canvas = new GameObject("Canvas").AddComponent<Canvas>();
			ScreenManager.Instance.SetRootCanvas(m_canvas);
			PlayerHandler.Instance.Touch();
			WaitFor(() => PlayerHandler.Instance.HasAuthPlayer());
			InventoryItemManager.Instance.Touch();
			ProductManager.Instance.Touch();
			WaitFor(() => InventoryItemManager.Instance.HasInventory() && InventoryItemManager.Instance.GetInventoryItems() != null &&
				ProductManager.Instance.GetStoreVerifiedProduct("no_ads") != null && AdsManager.Instance.CanShowUserRequestedAd("any"));
		}

		public void Dispose()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			m_server.Dispose();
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

		static T Spawn<T>(string path) where T : Component
		{
			return UnityEngine.Object.Instantiate(Resources.Load<T>(path));
		}

		static GameObject Find(Component root, string path)
		{
			return root.transform.Find(path).gameObject;
		}

		static string Text(Component root, string path)
		{
			return Find(root, path).GetComponent<Text>().text;
		}

		static void Click(Component root, string path)
		{
			Find(root, path).GetComponent<Button>().OnPointerClick(new PointerEventData(null));
		}

		// The reward screen as the game opens it: reveal, then a tap opens the box.
		static XPRewardScreen OpenRewardScreen(Action onClose)
		{
			XPRewardScreen screen = Spawn<XPRewardScreen>("Prefabs/XP/XPRewardScreen");
			screen.Config(onClose);
			Host.Frames(2);
			Click(screen, "Box");
			Host.Frames(2);
			return screen;
		}

		// J27: the bar goes on the canvas, follows the screen's disable / enable with fresh values,
		// hides, comes on top and goes with the screen.
		[Fact]
		public void XPBarScreenPutsTheBarOnTheCanvasAndFollowsTheScreen()
		{
			XPManager.Instance.GiveXP(25);
			XPBarScreen screen = Spawn<XPBarScreen>("Prefabs/XP/XPBarScreen");
			Host.Frame();
			XPBar bar = UnityEngine.Object.FindObjectOfType<XPBar>();
			Assert.Same(m_canvas.transform, bar.transform.parent);
			Assert.Equal("1", Text(bar, "Level"));
			Assert.Equal(0.25f, Find(bar, "Fill").GetComponent<Image>().fillAmount);

			screen.gameObject.SetActive(false);
			Assert.False(bar.gameObject.activeSelf);
			XPManager.Instance.GiveXP(100);
			screen.gameObject.SetActive(true);
			Assert.True(bar.gameObject.activeSelf);
			Assert.Equal("2", Text(bar, "Level"));

			screen.HideXPBar(true);
			Assert.False(bar.gameObject.activeSelf);
			screen.gameObject.SetActive(false);
			screen.gameObject.SetActive(true);
			Assert.False(bar.gameObject.activeSelf);
			new GameObject("Popup").transform.SetParent(m_canvas.transform);
			screen.ShowXPBarOnTop();
			Assert.Equal(m_canvas.transform.childCount - 1, bar.transform.GetSiblingIndex());

			UnityEngine.Object.Destroy(screen.gameObject);
			Host.Frame();
			Assert.True(bar == null);
		}

		// J28: shown when the award leaves the player within range of the level; a finished ad gives
		// exactly the XP to the next level.
		[Fact]
		public void FillXPButtonAwardsTheXPToTheNextLevelAfterAFinishedAd()
		{
			XPManager.Instance.GiveXP(30);
			FillXPBarButton fill = Spawn<FillXPBarButton>("Prefabs/XP/FillXPBarButton");
			bool called = false;
			fill.Config(40, () => called = true);
			Assert.False(Find(fill, "Button").activeSelf);
			fill.Config(60, () => called = true);
			Assert.True(Find(fill, "Button").activeSelf);

			Click(fill, "Button");
			WaitFor(() => called);
			Assert.Equal(2, XPManager.Instance.GetLevel());
			Assert.Equal(0, XPManager.Instance.GetXP());
			Assert.False(Find(fill, "Button").activeSelf);
		}

		// J29: Later keeps the prize: one more in the inventory through the mutation history, a local
		// notification for the inventory, and the close callback.
		[Fact]
		public void ClosingTheRewardScreenAddsTheItemAndNotifies()
		{
			int closed = 0;
			XPRewardScreen screen = OpenRewardScreen(() => closed++);
			InventoryItem item = InventoryItemManager.Instance.GetInventoryItems().Find(i => i.name == Text(screen, "CupName"));
			Assert.False(XPManager.Instance.HasUnlockedThisItem(item));

			Click(screen, "Buttons/Later");
			Host.Frames(2);
			Assert.Equal(1, MutationHistoryManager.Instance.GetInventoryItemBalance(item.code));
			Assert.True(XPManager.Instance.HasUnlockedThisItem(item));
			Assert.Contains(item.clientID, SaveDataManager.GetString("local_notifications", ""));
			Assert.Equal(1, closed);
		}

		// J29: a skipped equip ad grants nothing and leaves the buttons working: Later then keeps the
		// prize.
		[Fact]
		public void SkippedEquipAdLeavesThePrizeToKeep()
		{
			GameSettingsManager.Instance.GetGameSettings().xpSystemSettings.watchVideoToEquip = true;
			int closed = 0;
			XPRewardScreen screen = OpenRewardScreen(() => closed++);
			InventoryItem item = InventoryItemManager.Instance.GetInventoryItems().Find(i => i.name == Text(screen, "CupName"));

			ADHelper.SetNextRewardedShow(ADHelper.RewardedShow.CloseWithoutReward);
			Click(screen, "Buttons/Equip");
			Host.Frames(3);
			Host.RunFor(2.5f);
			Assert.Equal(0, MutationHistoryManager.Instance.GetInventoryItemBalance(item.code));

			Click(screen, "Buttons/Later");
			Host.Frames(2);
			Assert.Equal(1, MutationHistoryManager.Instance.GetInventoryItemBalance(item.code));
			Assert.Equal(1, closed);
		}

		// J29: a reroll plays a reward ad half a second after the press and then shows another item;
		// Later pressed before the ad opens is ignored.
		[Fact]
		public void RerollAfterARewardAdPicksAnotherItem()
		{
			int closed = 0;
			XPRewardScreen screen = OpenRewardScreen(() => closed++);
			string first = Text(screen, "CupName");
			Assert.True(Find(screen, "Reroll").activeSelf);

			Click(screen, "Reroll");
			Click(screen, "Buttons/Later");
			Host.RunFor(0.6f);
			Host.Frames(3);
			Assert.Equal(0, closed);
			Assert.NotEqual(first, Text(screen, "CupName"));
			Assert.False(Find(screen, "Reroll").activeSelf);
		}

		// J30: themed items only, unlocked first, the grid sized to them; a drag on a cell drags both
		// scroll views; a mono category row of four from the fourth of five items shows two cells and
		// two placeholders.
		[Fact]
		public void CategoryConfigFillsTheGridUnlockedFirst()
		{
			Category row = Spawn<Category>("Prefabs/Customise/Category");
			ScrollRect outer = new GameObject("Outer").AddComponent<ScrollRect>();
			outer.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			row.Config(new List<InventoryItem>(InventoryItemManager.Instance.GetInventoryItems()), "Hats", outer);

			Transform grid = row.transform.Find("Scroll/Grid");
			Assert.Equal(5, grid.childCount);
			for (int i = 0; i < 5; i++)
			{
				Assert.Equal(i >= 2, grid.GetChild(i).Find("Lock").gameObject.activeSelf);
			}
			Assert.Equal(new Vector2(5 * 220 - 20, 200), ((RectTransform)grid).sizeDelta);

			grid.GetChild(0).GetComponent<InventoryItemCell>().OnBeginDrag(new PointerEventData(null));
			Assert.True(outer.isDragging && Find(row, "Scroll").GetComponent<ScrollRect>().isDragging);

			CustomiseMonoCategoryCell cell = Spawn<CustomiseMonoCategoryCell>("Prefabs/Customise/CustomiseMonoCategoryCell");
			cell.Init(3, 4, InventoryItemManager.Instance.GetInventoryItems().Take(5).ToList());
			var shown = Find(cell, "Container").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
			Assert.Equal(2, shown.Count(t => t.GetComponent<InventoryItemCell>() != null));
			Assert.Equal(2, shown.Count(t => t.name == "DummyObject"));
		}

		// J30: the FTUE lays a copy of the button over it with the hand; pressing the copy ends it.
		[Fact]
		public void CustomiseFTUECopiesTheButtonAndThePressEndsIt()
		{
			CustomiseFTUE ftue = Spawn<CustomiseFTUE>("Prefabs/Customise/CustomiseFTUE");
			GameObject button = new GameObject("Hats", typeof(RectTransform), typeof(Button), typeof(CustomiseButton));
			button.transform.position = new Vector3(100, 300, 0);
			ftue.Init(button, ftue.gameObject);

			Transform copy = ftue.m_buttonHolder.GetChild(0);
			Assert.Equal(button.transform.position, copy.position);
			Assert.Equal(button.transform.position, ftue.m_hand.position);
			copy.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
			Host.Frame();
			Assert.True(ftue == null && button != null);
		}

		// J31: showing records the count; the CTA offline opens the no-connection popup and buys
		// nothing, online it buys the product through ProductManager and a success closes with 1.
		[Fact]
		public void SpecialOfferCTABuysTheProductAndOfflineOpensNoConnection()
		{
			var results = new List<PurchaseResult>();
			SpecialOfferEvents.SpecialOfferPurchasedDelegate onPurchased = (p, r) => results.Add(r);
			SpecialOfferEvents.SpecialOfferPurchased += onPurchased;
			int answer = -1;
			SpecialOfferPopup popup = PopupBase.ShowPopup<SpecialOfferPopup>(SpecialOfferPopup.PREFAB_NAME, r => answer = r);
			popup.Initialise(new ProductSpecialOffer { objectID = "offer", productCode = "no_ads", title = "Sale", currentPricingDescriptor = "Now" }, null);
			Assert.Equal(1, SaveDataManager.GetInt("repeat_shown_count", "offer", 0));
			Assert.Equal("Now " + ProductManager.Instance.GetProductFromProductCode("no_ads").localizedPrice, Text(popup, "CTA/Text"));

			Application.internetReachability = NetworkReachability.NotReachable;
			Click(popup, "CTA");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupNoConnection>());

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			BillingStandIn.LetNextPurchaseSucceed();
			Click(popup, "CTA");
			SpecialOfferEvents.SpecialOfferPurchased -= onPurchased;
			Assert.Equal(new[] { PurchaseResult.SUCCESS }, results);
			Assert.Equal(1, answer);
		}
	}
}
