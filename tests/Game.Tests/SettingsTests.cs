/*
 * Tests the settings panel and what a launch sets up for each build: sound settings kept across a
 * restart, which analytics loggers get hits, the game page loaded at sign-in, the account tab, a
 * language change and a region switch. Start launches from the splash scene into the sign-in scene
 * for a country and environment index. SignIn adds a sign-in through the account provider.
 * BuildSettings builds the panel with its three tabs and language buttons and shows it.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
	// Launches the build (Global: the region chosen at an earlier launch); the sign-in scene holds the
	// objects every scene has.
	static void Start(int country = 1, int environment = 0)
	{
		PreferenceManager.Region = "Global";
		// Registers the scenes for this country and environment index, and rebuilds the sign-in
		// scene with the common objects of the same build.
		Scenes.Register(country, environment);
		EngineLoop.RegisterScene("SignIn", () => Scenes.Common(country, environment));
		// Starts at InitSplash and waits until the game has moved on to SignIn.
		UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.InitSplash);
		Assert.True(RunUntil(() => Application.loadedLevelName == "SignIn"));
	}

	// Signs the player in with the account provider and stays on the sign-in scene.
	static void SignIn(string account, int country = 1, int environment = 0)
	{
		Start(country, environment);
		var provider = Singleton<AccountProviderManager>.Instance.providerDalteTo;
		// Fills in the provider's user info, then signs in. Then sets the flag once the sign-in
		// resolves.
		provider.SetUserInfo(account, "secret");
		bool done = false;
		Singleton<AccountProviderManager>.Instance.DoSignIn(provider).Then(() => done = true);
		Assert.True(RunUntil(() => done));
	}

	static GameObject LanguageButton(string language, Transform parent)
	{
		Button button = SceneKit.Add<Button>(language, parent);
		button.gameObject.AddComponent<Image>();
		// ChangeLanguage is given the language this button stands for.
		button.gameObject.AddComponent<ChangeLanguage>()._Language = language;
		SceneKit.Add<Text>("Text", button.transform);
		return button.gameObject;
	}

	// A tab of the settings panel, pointing back at the panel.
	static T Tab<T>(SettingPanel panel) where T : Component
	{
		T tab = new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>();
		tab.transform.SetParent(panel.transform, false);
		// T must have a public field named setting; otherwise GetField returns null and SetValue
		// throws.
		typeof(T).GetField("setting").SetValue(tab, panel);
		SceneKit.Wire(tab);
		return tab;
	}

	static SettingPanel BuildSettings()
	{
		SettingPanel panel = null;
		EngineLoop.Build(() => {
			panel = new GameObject("SettingPanel", typeof(RectTransform)).AddComponent<SettingPanel>();
			GameSetting game = panel.gamePanel = Tab<GameSetting>(panel);
			panel.passwordPanel = Tab<PasswordSetting>(panel);
			panel.accountPanel = Tab<AccountSetting>(panel);
			// The panel is wired after its three tabs exist, and the language buttons are added
			// after that.
			SceneKit.Wire(panel);
			game.btnEN = LanguageButton("English", game.transform);
			game.btnZhTW = LanguageButton("Chinese (Traditional)", game.transform);
			game.btnZhCN = LanguageButton("Chinese (Simplified)", game.transform);
		});
		// Shown outside Build, with one Step so its setup can run.
		panel.ShowSettingPanel();
		EngineLoop.Step();
		return panel;
	}

	[Fact]
	public void VolumeAndEffectSoundAreKeptAcrossARestart()
	{
		Start();
		GameSetting game = BuildSettings().gamePanel;
		game.volumeSlider.value = 0.4f;
		// Volume is set to 0.4 and the sound switch is turned off, which shows as 0 on the scroll.
		game.btnSwitchSound.onClick.Invoke();
		Assert.Equal(0, game.soundScroll.value);

		Restart();
		Start();
		// After the restart, the stored music volume is -32 while the slider reads back 0.4 to
		// three decimals.
		Assert.Equal(-32, PreferenceManager.AudioVolumeMusic);
		game = BuildSettings().gamePanel;
		Assert.Equal(0.4f, game.volumeSlider.value, 3);
		Assert.Equal(0, game.soundScroll.value);
	}

	/// <summary>
	/// Global (1) with environment 2 sends to Google Analytics and Unity; China (0) with
	/// environment 2 sends to Unity only; China with environment 1 sends to neither. Mixpanel gets
	/// nothing in any case.
	/// </summary>
	[Theory]
	[InlineData(1, 2, true, true)]
	[InlineData(0, 2, false, true)]
	[InlineData(0, 1, false, false)]
	public void AnalyticsGoToTheLoggersTheBuildEnables(int country, int environment, bool google, bool unity)
	{
		// All three recorders are static lists, so they are cleared before the launch.
		GoogleAnalyticsV3.Hits.Clear();
		UnityEngine.Analytics.Analytics.Events.Clear();
		Mixpanel.Events.Clear();
		SignIn("alice", country, environment);
		Assert.Equal(google, GoogleAnalyticsV3.Hits.Contains("screen:InitSplash"));
		Assert.Equal(google, GoogleAnalyticsV3.Hits.Any(h => h.StartsWith("event:")));
		Assert.Equal(google, GoogleAnalyticsV3.Hits.Any(h => h.StartsWith("timing:Request/")));
		Assert.Equal(unity, UnityEngine.Analytics.Analytics.Events.Any(e => e.Key == "Screen" && (string)e.Value["Title"] == "InitSplash"));
		Assert.Equal(unity, UnityEngine.Analytics.Analytics.Events.Any(e => e.Key == "Request"));
		Assert.Empty(Mixpanel.Events);
	}

	[Fact]
	public void SignInLoadsTheGamesOwnPageUnseen()
	{
		UniWebView.LoadedUrls.Clear();
		SignIn("alice", 0);
		// The game's own page on ServerDef.HOST is loaded at sign-in, but the pure web view stays
		// hidden.
		Assert.Contains(UniWebView.LoadedUrls, url => url.StartsWith(ServerDef.HOST));
		EngineLoop.Step();
		Assert.False(GameObject.FindGameObjectWithTag(WebViewManager.PURE_WEB_VIEW_TAG_NAME).GetComponent<UniWebView>().IsShown);
	}

	[Fact]
	public void AccountTabShowsTheAccountOnTheChinaBuild()
	{
		SignIn("alice", 0);
		SettingPanel panel = BuildSettings();
		panel.gamePanel.btnAccountTab.onClick.Invoke();
		EngineLoop.Step();
		Assert.False(panel.gamePanel.gameObject.activeSelf);
		Assert.True(panel.accountPanel.panelAccountInfo.gameObject.activeSelf);
		// On the China build the region switch is hidden and the account info shows.
		Assert.False(panel.accountPanel.panelSwitchRegion.gameObject.activeSelf);
		Assert.Equal("alice", panel.accountPanel.txtAccount.text);
	}

	[Fact]
	public void ChangingLanguageSwitchesTheGameTheServerAndTheFonts()
	{
		// Starts in English, and registers fonts at FONT_PATH_TW and FONT_PATH_CN so the switch
		// can load them.
		LocalizationManager.CurrentLanguageCode = "en";
		Resources.Register(FontsUtil.FONT_PATH_TW, new Font());
		Resources.Register(FontsUtil.FONT_PATH_CN, new Font());
		MapScene.Register();
		Assert.True(MapScene.Open());
		GameSetting game = BuildSettings().gamePanel;
		game.btnZhCN.GetComponent<Button>().onClick.Invoke();
		Assert.True(RunUntil(() => UserManager.Instance.CurrentUser().language_setting == "zh-CN"));
		Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
		Assert.Equal("zh-CN", World.ByName("alice").User.language_setting);
		// The pressed colour marks the chosen button's text.
		Assert.Equal(game.pressed, game.btnZhCN.GetComponentInChildren<Text>().color);
		Assert.Equal("Sprout", PropsManager.Instance.FindPropsByID(1).GetTranslastedName());
		// The font on the other buttons may change later, so it is polled for up to 2.
		Assert.True(RunUntil(() => game.btnEN.GetComponentInChildren<Text>().font?.name == "DFPYuanW5", 2));
		// The language code is static, so it is set back to en for the tests that follow.
		LocalizationManager.CurrentLanguageCode = "en";
	}

	[Fact]
	public void RegionToggleSwitchesToTheTaiwanCourseAndReloadsTheMap()
	{
		MapScene.Register(1);
		Assert.True(MapScene.Open());
		Assert.True(RunUntil(() => CourseManager.Instance.CurrentCourse() != null));
		SettingPanel panel = BuildSettings();
		panel.gamePanel.btnAccountTab.onClick.Invoke();
		EngineLoop.Step();
		AccountSetting account = panel.accountPanel;
		// The Global build shows the region switch with Global selected.
		Assert.True(account.panelSwitchRegion.gameObject.activeSelf);
		Assert.True(account.toggleRegionGlobal.isOn);
		// Turning on the Taiwan toggle saves course 2 on the server. The map then reloads with the
		// MATH101 course, and the wait allows up to 30.
		account.toggleRegionTaiwan.isOn = true;
		Assert.True(RunUntil(() => World.ByName("alice").User.current_course_id == 2));
		Assert.True(RunUntil(() => MapScene.Loaded && CourseManager.Instance.CurrentCourse()?.course_code == "MATH101", 30));
	}
}
