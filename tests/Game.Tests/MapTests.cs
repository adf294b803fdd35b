/*
 * Tests the hexagon map scene: character choice, the loading tasks that fill the local tables and
 * the map, a failing loading task, panning and zooming, selecting a land, the timed and
 * server-pushed refreshes, reloading, and the menus. Most tests change the server's world first,
 * then register and open the scene through MapScene and go to the map screen. Input is raised
 * through InputManager's gestures, and RunUntil waits for the game to react. Hex reads back a
 * loaded hexagon by its coordinates.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests : GameTest
{
	/// <summary>
	/// Gives null when that hexagon is not loaded.
	/// </summary>
	static Hexagon Hex(int x, int y) { return HexagonManager.Instance.GetHexagon(new HexCoord(x, y)); }

	static void OpenMap()
	{
		MapScene.Register();
		Assert.True(MapScene.Open());
		Assert.True(MapScene.ToMap());
	}

	static void Tap(int x, int y)
	{
		// Converts the hexagon's coordinates to world pixels and then to a screen point through
		// the main camera, so the tap hits the land wherever the camera stands.
		Vector3 screen = Camera.main.WorldToScreenPoint((Vector3)new HexCoord(x, y).ToPix());
		InputManager.Instance.oneTapGesture.RaiseTap(screen);
	}

	[Fact]
	public void ChoosingACharacterSavesItAndLoadsTheMap()
	{
		// The character panel prefab and a CharacterSelect scene with its swipe page are
		// registered before the map scene.
		EngineLoop.Build(() => {
			CharacterPanel page = SceneKit.Add<CharacterPanel>("PanelCharacter");
			Resources.Register("Prefabs/Character/PanelCharacter", page.gameObject);
		});
		EngineLoop.RegisterScene("CharacterSelect", () => {
			Scenes.Common();
			CharacterSelect select = SceneKit.Add<CharacterSelect>();
			MapScene.Swipe(select.swipePage);
		});
		MapScene.Register();
		// This account has no character yet, so opening lands on CharacterSelect.
		Assert.True(MapScene.Open("bob"));
		Assert.Equal("CharacterSelect", Application.loadedLevelName);
		CharacterSelect chooser = Object.FindObjectOfType<CharacterSelect>();
		RunUntil(() => chooser.swipePage.content.childCount == 3);
		Assert.Equal(new[] { "Knight", "Mage", "Merchant" }, chooser.swipePage.content.GetComponentsInChildren<CharacterPanel>().Select(p => p.txtCharacterName.text));
		// Page 1 is the second panel, Mage, which is saved as character_id 2 both on the server
		// and in the local table.
		chooser.swipePage.SetToPage(1);
		chooser.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => MapScene.Loaded));
		Assert.Equal(2, World.ByName("bob").Gc.character_id);
		Assert.Equal(2, ORMModel<Gamecharacter>.All().Single().character_id);
	}

	// On the Global build, whose map loading starts the most requests at once.
	[Fact]
	public void TheMapLoadsItsDataAndTheHexagonsInView()
	{
		// A retired monster, out of the list, still has its translation.
		World.Monsters.Add(JsonNode.Parse("""{"id":99,"kind":"monster","name":"Z","money":1,"level":1,"sell_price":1,"url":"M_Old","en":["Old","",""],"retired":true}"""));
		MapScene.Register(1);
		Assert.True(MapScene.Open());
		Assert.Equal(4, ORMModel<Terrain>.All().Count);
		Assert.Equal(9, ORMModel<Monster>.All().Count);
		// The camera starts at the map's centre cell, matched to three decimals.
		Assert.Equal(MapUtils.mapSetting.centerCell.ToPix().x, Camera.main.transform.position.x, 3);
		Assert.Equal("-1", Hex(4, 1).gcId);
		Assert.Equal(World.ByName("rival").Gc.id.ToString(), Hex(6, 0).gcId);
		// (0, 0) is outside the first view until the map screen's first refresh loads it.
		Assert.Null(Hex(0, 0));
		Assert.NotNull(MapSceneManager.Instance.scheduledTaskManager.GetScheduledTask("ScheduledTaskRefreshMap"));
		// On the map screen the first refresh brings the changed hexagons and the player's data.
		Assert.True(MapScene.ToMap());
		Assert.NotNull(Hex(0, 0));
		Assert.Equal("500", MapMenu.Instance.textMoney.text);
		Assert.Equal("20 / 30", MapMenu.Instance.powerBar.valueText.text);
	}

	// The terrains fail, or alone the item translations (an item without English text) or the shop's items (a
	// retired item without a price).
	[Theory]
	[InlineData("terrains")]
	[InlineData("translations")]
	[InlineData("shop")]
	public void AFailedLoadingTaskShowsItsTipAndSignsOut(string broken)
	{
		// Replacing the terrain list with a string makes the terrain task fail.
		if (broken == "terrains") World.Seed["terrains"] = "broken";
		if (broken == "translations") World.Monsters[0]["en"] = null;
		if (broken == "shop") World.Monsters.Add(JsonNode.Parse("""{"id":98,"retired":true,"en":["","",""]}"""));
		MapScene.Register();
		Scenes.Register();
		// Open fails and leaves a tip.
		Assert.False(MapScene.Open());
		Assert.NotEqual("", MapScene.Tip);
		// The loading progress modal closes first. Pressing the tip's positive button then signs
		// the player out, returning to SignIn with the stored account emptied.
		Assert.True(RunUntil(() => !Modal("ModalLoadingProgress").modalPanelObject.activeSelf, 2));
		ModalFactory.Instance.modals[0]._btnPositive.onClick.Invoke();
		Assert.True(RunUntil(() => Application.loadedLevelName == "SignIn"));
		Assert.Equal("", PreferenceManager.Account);
	}

	[Fact]
	public void PanAndZoomLoadTheHexagonsComingIntoViewAndDropOldBlocks()
	{
		// A taller map with three more lands beyond the first view; the map's limit lets one old block go.
		World.Seed["map"]["setting"]["bottom"] = 20;
		OpenMap();
		// These lands are added after the map opened, so they can only come from later loads.
		for (int y = 13; y < 16; y++) World.Map[(4, y)] = new StandInServer.Hex { X = 4, Y = y, TerrainId = 2, Hp = 150 };
		// A limit of 100 hexagons makes the map drop an old block once new ones load.
		HexagonManager.Instance.maxHexagonNum = 100;
		// The gestures are raised only after isBypassAllEvent clears.
		RunUntil(() => !InputManager.Instance.isBypassAllEvent);
		// A drag of 3000 moves the camera past y 20 and loads (4, 14).
		Drag(3000);
		Assert.True(RunUntil(() => Hex(4, 14) != null));
		Assert.True(Camera.main.transform.position.y > 20);
		// Dragging back drops the far block, while (5, 2) in the first view stays loaded.
		Drag(-3000);
		Assert.True(RunUntil(() => Hex(4, 14) == null));
		Assert.NotNull(Hex(5, 2));
		// A scale of 0.5 zooms out: the orthographic size grows past 8 but stays at 20 or below.
		Drag(0, 0.5f);
		Assert.True(RunUntil(() => Camera.main.orthographicSize > 8f));
		Assert.True(Camera.main.orthographicSize <= 20f);
	}

	static void Drag(float dy, float scale = 1f)
	{
		// The gesture is raised at screen point (540, 960) with a vertical delta and a scale
		// factor.
		InputManager.Instance.screenTransformGesture.RaiseTransform(new Vector2(540, 960), new Vector3(0, dy, 0), scale);
	}

	[Fact]
	public void SelectingAHexagonShowsItsInfoAndWhyItCannotBeFought()
	{
		// A protected rival land, plus a section so the player has content to fight with.
		World.Map[(6, 0)].Protected = true;
		World.ByName("alice").DoingSections.Add(1001);
		OpenMap();
		RunUntil(() => !InputManager.Instance.isBypassAllEvent);
		HexagonInfoPanel panel = HexagonInfoPanel.Instance;
		Tap(4, 1);
		Assert.True(RunUntil(() => panel.landOwner.text == "Alice"));
		// The player's own land shows level 1, 100 / 100 hp and the train sprite.
		Assert.Equal("1", panel.landLevel.text);
		Assert.Equal("100 / 100", panel.hpBar.valueText.text);
		Assert.Same(panel.btnTrainSprite, panel.btnAttack.image.sprite);
		Assert.True(Hex(4, 0).isHighlighted);
		Assert.NotNull(Object.FindObjectOfType<SelectPointer>());
		// After the tap, the camera recentres on the land to within 0.01.
		Assert.True(RunUntil(() => ((Vector2)Camera.main.transform.position - (Vector2)(Vector3)new HexCoord(4, 1).ToPix()).magnitude < 0.01f));
		Tap(6, 0);
		Assert.True(RunUntil(() => panel.landOwner.text == "Rival"));
		Assert.Same(panel.btnCannotAttackSprite, panel.btnAttack.image.sprite);
		panel.btnAttack.onClick.Invoke();
		// Pressing anyway on the protected land shows the reason in the modal at index 2.
		Assert.True(RunUntil(() => ModalFactory.Instance.modals[2]._message.text == "This land is protected."));
	}

	[Fact]
	public void TheMapRefreshesOnItsIntervalAndWhenTheServerAsks()
	{
		OpenMap();
		// At 30 times speed the refresh interval passes within short waits.
		Time.timeScale = 30f;
		var alice = World.ByName("alice");
		// One refresh fails (the server does not know the token); the next still comes.
		string token = alice.Token;
		// An unknown token makes the next refresh fail. After 0.3 more the real token is restored,
		// and the next refresh must still come.
		alice.Token = "expired";
		int refreshes = Asked("/api/map/refresh");
		Assert.True(RunUntil(() => Asked("/api/map/refresh") > refreshes, 5));
		RunUntil(() => false, 0.3f);
		alice.Token = token;
		alice.Gc.money = 900;
		// The money and a claimed land change on the server, and one refresh has to bring both.
		World.Claim(World.Map[(5, 2)], alice.Gc.id);
		Assert.True(RunUntil(() => MapMenu.Instance.textMoney.text == "900", 5));
		Assert.Equal("-1", Hex(5, 2).gcId);
		// The refresh also writes the money into the local table and fills the backpack items.
		Assert.Equal(900, ORMModel<Gamecharacter>.All().Single().money);
		Assert.Equal(3, UserManager.Instance.CurrentGc().backpackItems.Count);
		// With the scheduled refreshes stopped, only the server's refreshMap message can bring
		// 700.
		MapSceneManager.Instance.StopScheduledTasks();
		alice.Gc.money = 700;
		World.Send("refreshMap", new JsonObject(), new[] { alice.Gc.id });
		Assert.True(RunUntil(() => MapMenu.Instance.textMoney.text == "700"));
	}

	[Fact]
	public void ReloadingTheMapSignsInAgainAndRebuildsIt()
	{
		OpenMap();
		// The first manager is kept so the wait can tell a rebuilt scene from the old one.
		MapSceneManager first = MapSceneManager.Instance;
		var alice = World.ByName("alice");
		// The land is claimed by the rival before the reload, so the rebuilt map must show the new
		// owner.
		World.Claim(World.Map[(4, 1)], World.ByName("rival").Gc.id);
		World.Send("reloadPage", new JsonObject(), new[] { alice.Gc.id });
		Assert.True(RunUntil(() => MapSceneManager.Instance != first && MapScene.Loaded));
		Assert.Equal(World.ByName("rival").Gc.id.ToString(), Hex(4, 1).gcId);
		// Without a character the reload goes to the character choice.
		alice.Gc.character_id = -1;
		MapSceneManager.Instance.ReloadScene();
		Assert.True(RunUntil(() => Application.loadedLevelName == "CharacterSelect"));
	}

	[Fact]
	public void MenusSwitchScreensAndTheTutorialShowsOnce()
	{
		MapScene.Register();
		Assert.True(MapScene.Open());
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		// The tutorial shows on first login, and leaving it clears IsFirstLogin.
		Assert.True(menu.tutorialPage.activeSelf);
		menu.btnToMainMenu.onClick.Invoke();
		Assert.False(menu.tutorialPage.activeSelf);
		Assert.False(PreferenceManager.IsFirstLogin);
		menu.btnShop.onClick.Invoke();
		Assert.True(RunUntil(() => GameObject.Find("Shop").GetComponent<SceneObject>().sceneObject.activeSelf));
		Assert.Equal("Shop", ScenesController.currentScreenName);
		Assert.False(menu.gameObject.activeInHierarchy);
		Singleton<ScenesController>.Instance.BackToPreviousScreen();
		// Back from the shop, the test waits until the menu accepts clicks and input is no longer
		// bypassed.
		Assert.True(RunUntil(() => menu.canClick && !InputManager.Instance.isBypassAllEvent));
		Assert.True(MapScene.ToMap());
		Assert.False(menu.gameObject.activeInHierarchy);
		// The map menu's back button returns to MainMenu and hides the map menu.
		MapMenu.Instance.btnBack.onClick.Invoke();
		Assert.Equal("MainMenu", ScenesController.currentScreenName);
		Assert.True(menu.gameObject.activeInHierarchy);
		Assert.False(MapMenu.Instance.gameObject.activeInHierarchy);
	}
}
