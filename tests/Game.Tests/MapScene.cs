// The engine's part for the map scene "HexagonMap": its objects (camera, input, map managers, the screens under
// "Scenes") and the prefabs the map loads from Resources. Other areas register their own screens' prefabs under
// "Prefabs/Scenes/<screen>" (before Open); a screen with no prefab gets a blank one.
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class MapScene
{
	public const string Name = "HexagonMap";
	public static readonly string[] Screens = { "MainMenu", "HexagonMap", "Shop", "ContentChoose", "CourseLobby", "AnswerQuestion" };
	public static readonly string[] Lands = { "normal/grass", "normal/forest", "normal/mountain", "wild/swamp" };

	public static void Register(int countryIndex = 0)
	{
		EngineLoop.Build(() => {
			foreach (string land in Lands) Blank("Lands/" + land);
			MainMenuScreen();
			MapScreen();
		});
		EngineLoop.RegisterScene(Name, () => {
			Scenes.Common(countryIndex);
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			Camera camera = SceneKit.Add<Camera>("Main Camera");
			camera.tag = "MainCamera";
			camera.orthographic = true;
			camera.orthographicSize = 5f;
			// Looking down on the map (z = 0, heights towards the camera) with the map's top (least y) up.
			camera.transform.position = new Vector3(0, 0, 10);
			camera.transform.rotation = Quaternion.Euler(180, 0, 0);
			camera.gameObject.AddComponent<CameraView>();
			camera.gameObject.AddComponent<CameraDrag>();
			camera.gameObject.AddComponent<CameraZoom>();
			SceneKit.Add<InputManager>();
			SceneKit.Add<MapSceneManager>();
			SceneKit.Add<MapManager>();
			SceneKit.Add<HexagonManager>();
			SceneKit.Add<HexagonSelectManager>();
			SceneKit.Add<HexagonEffectManager>();
			SceneKit.Add<OceanManager>();
			HexagonFactory factory = SceneKit.Add<HexagonFactory>();
			factory.hexagonPrefab = Prefab<Hexagon>("Hexagon").gameObject;
			MapRenderer renderer = SceneKit.Add<MapRenderer>();
			renderer.defaultPrefabs = new[] { Blank("default0"), Blank("default1") };
			renderer.landStatusFightingPrefab = Prefab<Fighting>("Fighting").gameObject;
			renderer.landStatusConstructingPrefab = Blank("Constructing");
			renderer.oceanPrefab = Prefab<OceanGrid>("Ocean").gameObject;
			SelectPointerRenderer pointer = SceneKit.Add<SelectPointerRenderer>();
			SelectPointer pointerPrefab = Prefab<SelectPointer>("SelectPointer");
			pointerPrefab.avatarTextures = new Texture[] { new Texture2D(), new Texture2D(), new Texture2D() };
			pointer.selectPointerPrefab = pointerPrefab.gameObject;
			Transform screens = new GameObject("Scenes", typeof(RectTransform)).transform;
			foreach (string screen in Screens) {
				// A screen no area registered is blank; it is registered too, as a screen left is rebuilt from its prefab.
				if (Resources.Load("Prefabs/Scenes/" + screen) == null) Screen<RectTransform>(screen);
				GameObject go = Object.Instantiate(Resources.Load("Prefabs/Scenes/" + screen) as GameObject);
				go.name = screen;
				go.transform.SetParent(screens, false);
				// The menu is shown at load; the map's screen is live under it, as its managers are needed by the
				// map's load (the info panel, the top bar); the others wait for their switch.
				go.GetComponent<SceneObject>().sceneObject.SetActive(screen == "MainMenu" || screen == "HexagonMap");
			}
		});
	}

	// A screen's prefab, registered under "Prefabs/Scenes/<name>" (call inside EngineLoop.Build): a root named after
	// it with a SceneObject whose sceneObject (the content that is switched) holds T, wired; returns T to fill in.
	public static T Screen<T>(string name) where T : Component
	{
		SceneObject root = SceneKit.Add<SceneObject>(name);
		T content = root.sceneObject.GetComponent<T>() ?? root.sceneObject.AddComponent<T>();
		SceneKit.Wire(content);
		Resources.Register("Prefabs/Scenes/" + name, root.gameObject);
		return content;
	}

	static void MainMenuScreen()
	{
		MainMenu menu = Screen<MainMenu>("MainMenu");
		Swipe(menu.swipePage);
		menu.pageIndicators = new System.Collections.Generic.List<Sprite> { Art("page1") };
		foreach (Button b in new[] { menu.btnContent, menu.btnShop, menu.btnSetting }) b.gameObject.AddComponent<Animator>();
		menu.btnMap.transform.parent.gameObject.AddComponent<Animator>();
		menu.tutorialPage.SetActive(false);
	}

	static void MapScreen()
	{
		MapMenu menu = Screen<MapMenu>("HexagonMap");
		menu.btnAvatar.image = menu.btnAvatar.gameObject.AddComponent<Image>();
		HexagonInfoPanel panel = SceneKit.Add<HexagonInfoPanel>("HexagonInfoPanel", menu.transform);
		panel.btnMonsters = new[] { SceneKit.Add<Button>("btnMonster1", panel.transform), SceneKit.Add<Button>("btnMonster2", panel.transform) };
		panel.backpackPanel = menu.backpackPanel;
		panel.btnAttack.image = panel.btnAttack.gameObject.AddComponent<Image>();
		panel.btnAttackSprite = Art("attack");
		panel.btnCannotAttackSprite = Art("cannot_attack");
		panel.btnTrainSprite = Art("train");
		panel.btnCannotTrainSprite = Art("cannot_train");
		panel.hintModalTrain.SetActive(false);
		Resources.Register("Prefabs/Scenes/HexagonMap", menu.transform.parent.gameObject);
	}

	// A swipe page's view and the content its pages go in (engine types, not filled by SceneKit).
	public static void Swipe(SwipePage page)
	{
		page.viewport = SceneKit.Add<RectTransform>("viewport", page.transform);
		page.content = SceneKit.Add<RectTransform>("content", page.viewport);
	}

	static Sprite Art(string name) { return Resources.Load<Sprite>("Images/" + name); }

	static T Prefab<T>(string name) where T : Component
	{
		T component = SceneKit.Add<T>(name);
		Resources.Register("Prefabs/Map/" + name, component.gameObject);
		return component;
	}

	static GameObject Blank(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		Resources.Register("Prefabs/Map/" + name, go);
		return go;
	}

	// Signs the seeded player in as the sign-in screen does (password "secret") and goes where the character
	// check sends them; with a character, runs until the map is loaded (task list done, hexagons in view). False when
	// a tip stopped it (a failed task) or nothing came in time.
	public static bool Open(string account = "alice")
	{
		EngineLoop.RegisterScene("MapSceneStart", () => Scenes.Common());
		UnityEngine.SceneManagement.SceneManager.LoadScene("MapSceneStart");
		EngineLoop.Step();
		var provider = AccountProviderManager.Instance.providerDalteTo;
		provider.SetUserInfo(account, "secret");
		AccountProviderManager.Instance.DoSignIn(provider).Then(() => CharacterManager.Instance.CharacterCheckAndChangeScene());
		return EngineLoop.RunUntil(() => Application.loadedLevelName == "CharacterSelect" || Loaded || Tip != "", 30f) && Tip == "";
	}

	// The text of the tip modal on show, "" when none was shown.
	public static string Tip {
		get {
			Modal tip = ModalFactory.Instance.modals[0];
			return tip.modalPanelObject.activeSelf ? tip._message.text ?? "" : "";
		}
	}

	// The map is loaded: the task list is done (state READY) and hexagons were built.
	public static bool Loaded {
		get {
			return Application.loadedLevelName == Name && typeof(MapSceneManager).GetField("mapSceneState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null).ToString() == "READY"
				&& Object.FindObjectsOfType<Hexagon>().Length > 0;
		}
	}

	// From the menu to the map screen (the player presses the map block), until the map's refresh is back.
	public static bool ToMap()
	{
		MapMenu.Instance.textMoney.text = "";
		Object.FindObjectOfType<MainMenu>().btnMap.onClick.Invoke();
		return EngineLoop.RunUntil(() => ScenesController.currentScreenName == "HexagonMap" && MapMenuMoney() != "", 20f);
	}

	static string MapMenuMoney() { return MapMenu.Instance.textMoney.text ?? ""; }
}
