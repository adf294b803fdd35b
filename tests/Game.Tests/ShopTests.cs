/*
 * Builds the shop screen and its page prefabs in the engine, registers them as resources, and
 * rewires the map's backpack panel, then drives buying, selling, filtering and item use through
 * the client. Register loads the map prefab, so MapScene.Register has to run before it, and
 * OpenMap keeps that order. Open goes on from the map to the shop and waits for the money label.
 * The tests check both sides: the account held by the world and the labels the client shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's part for the shop: the "Shop" screen prefab, its page prefabs, and the map backpack's wiring.
public static class ShopScene
{
	public static void Register()
	{
		EngineLoop.Build(() => {
			// The shop page gets nine frames, which is all nine prices the first test expects on
			// one page.
			Page<ShopItemPage, ShopItemFrame>("Prefabs/Shop/ShopItemsPage", 9, (page, frames) => {
				page.items = frames;
				// The first three frames are used only for their count: each becomes one empty
				// shelf object, and the frames themselves are not touched.
				page.shelves = frames.Take(3).Select(f => new GameObject("shelf", typeof(RectTransform))).ToList();
				page.shelves.ForEach(s => s.transform.SetParent(page.transform, false));
			});
			// The bag page's object is kept so one copy can be put into the shop's bag panel
			// further down.
			GameObject bagPage = Page<BagItemPage, BagItemFrame>("Prefabs/Shop/ItemsPage", 9, (page, frames) => page.itemFrames = frames);
			// The backpack page has eight frames, and it is the only page whose frames start
			// active. The shop pages' frames stay hidden until the screen fills them.
			Page<ItemPage, ItemFrame>("Prefabs/Map/Backpack/ItemsPage", 8, (page, frames) => page.items = frames, true);

			ShopScreen shop = MapScene.Screen<ShopScreen>("Shop");
			// The rename happens before the second registration, so the registered prefab carries
			// the new name.
			shop.bagPanel.name = "SwipeBagPanel";
			MapScene.Swipe(shop.shopPanel.swipePage);
			MapScene.Swipe(shop.bagPanel.swipePage);
			// The bag panel's swipe content holds one instance of the bag page. BagFrames reads
			// the current page's BagItemPage from it.
			Object.Instantiate(bagPage, shop.bagPanel.swipePage.content);
			// Each of the four filter toggles gets an off image as its target graphic and an on
			// image as its check graphic.
			foreach (ToggleButton toggle in new[] { shop.toggleAll, shop.toggleMonster, shop.toggleLand, shop.toggleProp }) {
				toggle.targetGraphic = SceneKit.Add<Image>("off", toggle.transform);
				toggle.graphic = SceneKit.Add<Image>("on", toggle.transform);
			}
			// The All filter starts on, which is why the first test expects all nine prices before
			// any filter is pressed.
			shop.toggleAll.isOn = true;
			// Checkout and sell modals start hidden. The tests take their becoming active as the
			// sign that an item press went through.
			foreach (ModalShopItem modal in new ModalShopItem[] { shop.checkoutPanel, shop.sellPanel }) {
				modal.txtDescription.gameObject.AddComponent<ScrollRect>();
				modal.gameObject.SetActive(false);
			}
			// Idle treats an inactive hide layer as no switch in progress, so the layer has to
			// start off.
			shop.groupHideLayer.SetActive(false);
			shop.gameObject.SetActive(false);
			// Again, so that the parts added here belong to the prefab.
			Resources.Register("Prefabs/Scenes/Shop", shop.transform.parent.gameObject);

			// The map screen's backpack, as the scene wires it: one description panel, found by name.
			GameObject map = (GameObject)Resources.Load("Prefabs/Scenes/HexagonMap");
			// Passing true lets the search reach the menu even while it is inactive in the map
			// prefab.
			BackpackPanel backpack = map.GetComponentInChildren<MapMenu>(true).backpackPanel;
			backpack.name = "PanelBackpack";
			// The frame is pointed at the backpack's own description panel, so BackpackItem
			// returns that same panel.
			backpack.backpackFrame.itemDescPanel = backpack.itemDescPanel;
			MapScene.Swipe(backpack.backpackFrame.swipePage);
			ScrollableText description = backpack.itemDescPanel.txtDescription;
			// The Text and the ScrollRect sit on the same object as the scrollable description.
			description.txtContent = description.gameObject.AddComponent<Text>();
			description.gameObject.AddComponent<ScrollRect>();
			// Registering the changed map again makes later loads of that path get the wired
			// backpack.
			Resources.Register("Prefabs/Scenes/HexagonMap", map);
		});
	}

	/// <summary>
	/// Creates the page component and count frames named frame0 to frame(count-1) under it. Every
	/// frame is set active or inactive by shown. The callback then wires the page's lists, and the
	/// page is registered under path.
	/// </summary>
	static GameObject Page<TPage, TFrame>(string path, int count, System.Action<TPage, System.Collections.Generic.List<TFrame>> set, bool shown = false)
		where TPage : Component where TFrame : Component
	{
		TPage page = SceneKit.Add<TPage>(typeof(TPage).Name);
		var frames = Enumerable.Range(0, count).Select(i => SceneKit.Add<TFrame>("frame" + i, page.transform)).ToList();
		frames.ForEach(f => f.gameObject.SetActive(shown));
		set(page, frames);
		Resources.Register(path, page.gameObject);
		return page.gameObject;
	}

	// Signs alice in, opens the map screen and presses the shop button on its top bar.
	public static void OpenMap()
	{
		// MapScene.Register comes first because Register loads the map prefab that it registers.
		MapScene.Register();
		Register();
		Assert.True(MapScene.Open());
		Assert.True(MapScene.ToMap());
	}

	public static ShopScreen Open()
	{
		OpenMap();
		// Pressing the top bar's shop button starts the switch. The wait then needs both a
		// ShopScreen and a non-empty money label, and gives up after 10 seconds.
		MapMenu.Instance.btnShop.onClick.Invoke();
		ShopScreen shop = null;
		// The assignment inside the condition keeps the last screen found, and that screen is
		// returned.
		Assert.True(EngineLoop.RunUntil(() => (shop = Object.FindObjectOfType<ShopScreen>()) != null && !string.IsNullOrEmpty(shop.txtMoney.text), 10f));
		return shop;
	}

	// The effect modal the factory holds beside the common six.
	public static ModalPropsEffect EffectModal()
	{
		ModalFactory factory = ModalFactory.Instance;
		// The modal is parented under the factory, and each of its quota and land HP bars gets a
		// ValueBar child.
		ModalPropsEffect effect = SceneKit.Add<ModalPropsEffect>("ModalPropsEffect", factory.transform);
		SceneKit.Add<ValueBar>("bar", effect.barQuota.transform);
		SceneKit.Add<ValueBar>("bar", effect.barLandHP.transform);
		// Append builds a new, longer array at the end, so the indexes of the factory's existing
		// modals stay as they were.
		factory.modals = factory.modals.Append(effect).ToArray();
		return effect;
	}

	// Taps the land, opens the backpack on its info panel and shows the item of the given slot.
	public static ItemDescPanel BackpackItem(int x, int y, int slot)
	{
		// The result is not asserted. If input is still bypassed after 5 seconds, the tap is
		// raised anyway.
		EngineLoop.RunUntil(() => !InputManager.Instance.isBypassAllEvent, 5f);
		// The hex coordinate goes to a world pixel position, then through the main camera to a
		// screen point, where the tap is raised.
		InputManager.Instance.oneTapGesture.RaiseTap(Camera.main.WorldToScreenPoint((Vector3)new HexCoord(x, y).ToPix()));
		Assert.True(EngineLoop.RunUntil(() => HexagonSelectManager.Instance.selectedHexagon?.hexInfo != null, 5f));
		HexagonInfoPanel.Instance.btnBackpack.onClick.Invoke();
		// slot indexes the current backpack page, which has eight frames, so it must be 0 to 7.
		ItemFrame frame = HexagonInfoPanel.Instance.backpackPanel.backpackFrame.swipePage.GetCurrentPage().GetComponent<ItemPage>().items[slot];
		frame.ShowItemDesc();
		// The panel counts as open once its scale is within 0.01 of one, meaning its scale-up has
		// finished.
		Assert.True(EngineLoop.RunUntil(() => (frame.itemDescPanel.transform.localScale - Vector3.one).magnitude < 0.01f, 5f));
		return frame.itemDescPanel;
	}


	public static bool Idle(ShopScreen shop) { return !shop.groupHideLayer.activeSelf; }

	public static string[] Prices(ShopScreen shop)
	{
		// Only active frames are read, so a filter that hides frames shortens the result. With
		// Monster on, nine prices become three.
		return shop.shopPanel.swipePage.GetCurrentPage().GetComponent<ShopItemPage>().items.Where(f => f.gameObject.activeSelf).Select(f => f.txtPrice.text).ToArray();
	}

	public static BagItemFrame[] BagFrames(ShopScreen shop)
	{
		// As with Prices, only active bag frames are returned, which is what the Land filter check
		// counts.
		return shop.bagPanel.swipePage.GetCurrentPage().GetComponent<BagItemPage>().itemFrames.Where(f => f.gameObject.activeSelf).ToArray();
	}
}

public class ShopTests : GameTest
{
	[Fact]
	public void OpenShopFilterSwitchToBagAndBack()
	{
		ShopScreen shop = ShopScene.Open();
		// The account starts with 500 money, and the first shop frame holds Sprout at 100.
		Assert.Equal("500", shop.txtMoney.text);
		Assert.Equal(new[] { "100", "200", "300", "50", "100", "200", "50", "100", "200" }, ShopScene.Prices(shop));
		Assert.Equal("Sprout", shop.shopPanel.swipePage.GetCurrentPage().GetComponent<ShopItemPage>().items[0].txtName.text);

		shop.toggleMonster.isOn = true;
		// Waiting for Idle as well as the count keeps the check from reading frames halfway
		// through a filter switch.
		Assert.True(RunUntil(() => ShopScene.Idle(shop) && ShopScene.Prices(shop).Length == 3, 5f));
		Assert.Equal(new[] { "100", "200", "300" }, ShopScene.Prices(shop));

		shop.ToggleStoreBag();
		Assert.True(RunUntil(() => ShopScene.Idle(shop) && shop.bagPanel.gameObject.activeSelf, 5f));
		// The bag shows counts 2, 1 and 1. The Land filter then leaves a single frame.
		Assert.Equal(new[] { "2", "1", "1" }, ShopScene.BagFrames(shop).Select(f => f.txtNumber.text));
		Assert.True(shop.bagTitle.activeSelf);
		shop.toggleLand.isOn = true;
		Assert.True(RunUntil(() => ShopScene.Idle(shop) && ShopScene.BagFrames(shop).Length == 1, 5f));

		shop.btnBack.onClick.Invoke();
		// Back returns to the map scene and destroys the shop screen.
		Assert.True(RunUntil(() => ScenesController.currentScreenName == "HexagonMap" && Object.FindObjectOfType<ShopScreen>() == null, 5f));
	}

	ModalCheckout Checkout(ShopScreen shop, int frame)
	{
		// frame indexes the current shop page. The checkout modal opening is what the wait looks
		// for.
		shop.shopPanel.swipePage.GetCurrentPage().GetComponent<ShopItemPage>().items[frame].btnItem.onClick.Invoke();
		Assert.True(RunUntil(() => shop.checkoutPanel.gameObject.activeSelf, 5f));
		return shop.checkoutPanel;
	}

	[Fact]
	public void BuyingTwoTakesTwiceThePriceFromMoneyAndLabel()
	{
		ShopScreen shop = ShopScene.Open();
		ModalCheckout checkout = Checkout(shop, 0);
		Assert.Equal(("Sprout", "100P"), (checkout.txtName.text, checkout.txtPrice.text));
		// Two presses make the amount 2, so the total is 2 × 100 = $200.
		checkout.AddAmount();
		checkout.AddAmount();
		Assert.Equal("$200", checkout.txtTotal.text);
		checkout.BuyItems();
		Assert.True(RunUntil(() => Modal("ModalMessage")._message.text == "Purchase complete.", 5f));
		var alice = World.ByName("alice");
		// Money goes from 500 − 200 to 300, and the bag stack goes from 2 + 2 to 4. The server's
		// account, the client's character and both money labels all have to agree.
		Assert.Equal((300, 4), (alice.Gc.money, alice.Bag[1].count_in_bag));
		Gamecharacter gc = UserManager.Instance.CurrentGc();
		Assert.Equal((300, 4), (gc.money, gc.FindBackpackItemByMonsterId(1).count_in_bag));
		Assert.Equal("300", shop.txtMoney.text);
		Assert.Equal("300", checkout.txtMoney.text);
	}

	[Fact]
	public void TooMuchIsRefusedOnTheClientAndAServerRefusalShowsItsFailure()
	{
		ShopScreen shop = ShopScene.Open();
		var alice = World.ByName("alice");
		ModalCheckout checkout = Checkout(shop, 2);
		// Frame 2 costs 300. The first press (300) fits in 500, but the second (600) is refused
		// with a message, and the amount stays 1.
		checkout.AddAmount();
		checkout.AddAmount();
		Assert.Equal("You do not have enough money.", Modal("ModalMessage")._message.text);
		Assert.Equal(1, checkout.GetAmount());

		// Only the server's money is cleared, so the client's own check passes and the refusal
		// comes from the server.
		alice.Gc.money = 0;
		checkout.BuyItems();
		Assert.True(RunUntil(() => Modal("ModalMessage")._message.text == "Purchase failed.", 5f));
		// A refused purchase adds nothing to the bag, leaves the client's money and label at 500,
		// and keeps the checkout open.
		Assert.False(alice.Bag.ContainsKey(3));
		Assert.Equal(500, UserManager.Instance.CurrentGc().money);
		Assert.Equal("500", shop.txtMoney.text);
		Assert.True(checkout.gameObject.activeSelf);
	}

	[Fact]
	public void SellingFromTheBagRaisesMoneyAndRebuildsThePages()
	{
		ShopScreen shop = ShopScene.Open();
		shop.ToggleStoreBag();
		Assert.True(RunUntil(() => ShopScene.Idle(shop) && shop.bagPanel.gameObject.activeSelf, 5f));
		ShopScene.BagFrames(shop)[0].btnItem.onClick.Invoke();
		ModalSell sell = shop.sellPanel;
		Assert.True(RunUntil(() => sell.gameObject.activeSelf, 5f));
		// Three presses on a stack of two. The $100 total and the stack ending at 0 show the
		// amount stops at two.
		sell.AddAmount();
		sell.AddAmount();
		sell.AddAmount();
		Assert.Equal("$100", sell.txtTotal.text);
		sell.SellItems();
		Assert.True(RunUntil(() => Modal("ModalMessage")._message.text == "Sold.", 5f));
		var alice = World.ByName("alice");
		Assert.Equal((600, 0), (alice.Gc.money, alice.Bag[1].count_in_bag));
		Assert.Equal(600, UserManager.Instance.CurrentGc().money);
		Assert.Equal("600", shop.txtMoney.text);
		// The sold-out item's frame is gone after the rebuild, leaving the two stacks of one.
		Assert.Equal(new[] { "1", "1" }, ShopScene.BagFrames(shop).Select(f => f.txtNumber.text));
	}

	[Fact]
	public void UsingAnEnergyPillOnTheMapAddsQuota()
	{
		ShopScene.OpenMap();
		ModalPropsEffect effect = ShopScene.EffectModal();
		// Slot 1 on the backpack of hex (4, 0) holds the energy pill.
		ItemDescPanel desc = ShopScene.BackpackItem(4, 0, 1);
		Assert.Equal("Energy pill", desc.txtItemName.text);
		desc.Confirm();
		// The effect panel has to appear within 2 seconds, and the whole effect modal must close
		// within 10.
		Assert.True(RunUntil(() => effect.panelEffectAddAp1.activeSelf, 2f));
		Assert.True(RunUntil(() => !effect.modalPanelObject.activeSelf, 10f));
		var alice = World.ByName("alice");
		// Quota ends at 30 with the pill used up. The power bar reads "30 / 30", and the used
		// item's image is hidden.
		Assert.Equal((30f, 0), (alice.Gc.quota, alice.Bag[4].count_in_bag));
		Assert.Equal(30f, UserManager.Instance.CurrentGc().quota);
		Assert.Equal("30 / 30", MapMenu.Instance.powerBar.valueText.text);
		Assert.False(desc.itemFrame.itemImage.gameObject.activeSelf);
	}

	[Fact]
	public void BackPressedWhileTheBackpackOpensIsIgnoredAndTheNextBackHidesIt()
	{
		ShopScene.OpenMap();
		RunUntil(() => !InputManager.Instance.isBypassAllEvent, 5f);
		InputManager.Instance.oneTapGesture.RaiseTap(Camera.main.WorldToScreenPoint((Vector3)new HexCoord(4, 0).ToPix()));
		Assert.True(RunUntil(() => HexagonSelectManager.Instance.selectedHexagon?.hexInfo != null, 5f));
		BackpackFrame frame = HexagonInfoPanel.Instance.backpackPanel.backpackFrame;
		// The frame's position before opening is taken as its hidden position.
		Vector3 hidden = frame.transform.position;
		HexagonInfoPanel.Instance.btnBackpack.onClick.Invoke();
		// Back is pressed right after opening. After half a second the frame has still moved,
		// which shows that press was ignored.
		frame.btnBack.onClick.Invoke();
		RunUntil(() => false, 0.5f);
		Assert.NotEqual(hidden, frame.transform.position);
		frame.btnBack.onClick.Invoke();
		// A second back, once the frame is open, returns it to the hidden position within 2
		// seconds.
		Assert.True(RunUntil(() => frame.transform.position == hidden, 2f));
	}

	[Fact]
	public void PlacingFertilizerOnOwnLandHealsIt()
	{
		// The land's HP is lowered to 40 before the map loads. The fertilizer in slot 2 then
		// brings it to 90, shown as "90 / 100".
		World.Map[(4, 0)].Hp = 40;
		ShopScene.OpenMap();
		ModalPropsEffect effect = ShopScene.EffectModal();
		ItemDescPanel desc = ShopScene.BackpackItem(4, 0, 2);
		desc.Confirm();
		Assert.True(RunUntil(() => effect.panelFertilizer1.activeSelf, 2f));
		Assert.True(RunUntil(() => !effect.modalPanelObject.activeSelf, 10f));
		Assert.Equal(90, World.Map[(4, 0)].Hp);
		Assert.Equal(0, World.ByName("alice").Bag[7].count_in_bag);
		Assert.Equal("90 / 100", HexagonInfoPanel.Instance.hpBar.valueText.text);
	}

	// The map's refresh after the item (used, placed) fails: the failure is shown.
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void AFailedRefreshAfterAnItemShowsTheFailure(int slot)
	{
		ShopScene.OpenMap();
		ShopScene.EffectModal();
		ItemDescPanel desc = ShopScene.BackpackItem(4, 0, slot);
		// Scheduled tasks are stopped before the seeded map setting is cleared. The map refresh
		// after Confirm then meets the broken data, and the wait looks for any tip.
		MapSceneManager.Instance.StopScheduledTasks();
		World.Seed["map"]["setting"] = null;
		desc.Confirm();
		Assert.True(RunUntil(() => MapScene.Tip != "", 10f));
	}
}
