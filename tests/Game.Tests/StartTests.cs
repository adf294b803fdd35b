/*
 * Tests the game's start path. Each test seeds stored sign-in preferences or server config in
 * World, loads the splash scene and runs frames. It then checks which scene the start reaches and
 * what it did to preferences, modals, quits and opened URLs.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class StartTests : AccountTest
{
	[Fact]
	public void NoStoredUserGoesToSignIn()
	{
		Assert.Equal("SignIn", Launch());
	}

	// What the last sign-in on this device stored.
	static void StoreUser(string account, string password)
	{
		PreferenceManager.LoginProvider = ProviderDalteTo.NAME;
		PreferenceManager.Account = account;
		PreferenceManager.Password = password;
		// The automatic sign-in must replace this token:
		// StoredUserSignsInAutomaticallyAndGoesToMap expects the token World holds for alice
		// afterwards.
		PreferenceManager.AccessToken = "from-last-time";
	}

	// Loads the first scene and runs its first frame (the scene's modals exist from then on).
	static InitSplashController LoadSplash(int country = 0)
	{
		Register(country);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.InitSplash);
		// Without this frame the modals are not there yet, so modalChooseRegion or Modal lookups
		// would find nothing.
		EngineLoop.Step();
		return UnityEngine.Object.FindObjectOfType<InitSplashController>();
	}

	[Fact]
	public void StoredUserSignsInAutomaticallyAndGoesToMap()
	{
		StoreUser("alice", "secret");
		Register();
		Assert.Equal("HexagonMap", Launch());
		Assert.Equal(World.ByName("alice").Token, PreferenceManager.AccessToken);
	}

	// The server holds the character list back past the end of an animation cycle: the start waits for it
	// instead of going to a scene with no name.
	[Fact]
	public void StoredUserWithoutCharacterGoesToCharacterSelectOnceTheListComes()
	{
		StoreUser("bob", "secret");
		LoadSplash();
		RunUntil(() => World.ByName("bob").Token != null);
		float signedIn = Time.time;
		// The lock on World is held until game time passes 5.5 seconds after the token appeared,
		// so the character list arrives only after that delay.
		lock (World) RunUntil(() => Time.time > signedIn + 5.5f);
		Assert.True(RunUntilScene("CharacterSelect"));
	}

	[Fact]
	public void FailedAutomaticSignInSignsOut()
	{
		// This password differs from the one alice signs in with, so the automatic sign-in fails.
		StoreUser("alice", "changed-elsewhere");
		Register();
		Assert.Equal("SignIn", Launch());
		Assert.False(PreferenceManager.HasUserDataInPref());
	}

	[Fact]
	public void GlobalBuildAsksForTheRegionFirst()
	{
		ModalChooseRegion modal = LoadSplash(1).modalChooseRegion;
		// Waits past one second and until the modal is scaled open. The scene check after it shows
		// the start is still blocked on the region choice.
		Assert.True(RunUntil(() => Time.time > 1f && modal.transform.localScale.y > 0f));
		Assert.Equal(Scenes.InitSplash, Application.loadedLevelName);
		modal.btnVersionGlobal.onClick.Invoke();
		Assert.True(RunUntilScene("SignIn"));
		Assert.Equal("Global", PreferenceManager.Region);
	}

	[Fact]
	public void NewerVersionShowsTipThenGoesOn()
	{
		World.Config["current_version"] = "1.0.1";
		LoadSplash();
		Assert.True(RunUntil(() => Modal("ModalConfirm")._message.text == "version:1.0.1\n" + Term("Global/NewVersionTip")));
		// Declining the newer version lets the start go on without opening any URL.
		Modal("ModalConfirm")._btnNegtive.onClick.Invoke();
		Assert.True(RunUntilScene("SignIn"));
		Assert.Empty(Application.OpenedURLs);
	}

	[Fact]
	public void ForcedUpgradeShowsTipAndQuits()
	{
		World.Config["current_version"] = "1.1.0";
		World.Config["is_force_upgrade"] = true;
		LoadSplash();
		Assert.True(RunUntil(() => Tip == Term("Global/VersionNotCorrectException")));
		// Confirming a forced upgrade both quits once and opens exactly one URL, the download
		// page.
		Modal("ModalTip")._btnPositive.onClick.Invoke();
		Assert.Equal(1, Application.QuitCount);
		Assert.Equal("https://example.invalid/download", Assert.Single(Application.OpenedURLs));
	}

	[Fact]
	public void RemoteActionsRunWithTheirParameters()
	{
		StoreUser("alice", "secret");
		// The order fields run Test with its parameter before SignOut, which needs no sign-in. The
		// SignOut clears the stored user, so the start ends at SignIn.
		World.Config["remote_actions"] = new JsonArray(new JsonObject {
			["class_name"] = "AccountProviderManager", ["method_name"] = "SignOut", ["need_signin"] = false, ["order"] = 2 }, new JsonObject {
			["class_name"] = "RemoteAction", ["method_name"] = "Test", ["parameters"] = new JsonArray("-hello-77"), ["order"] = 1 });
		LoadSplash();
		// The tip is looked up while the splash scene is loaded, and its text is read after the
		// change to SignIn.
		Modal tip = Modal("ModalTip");
		Assert.True(RunUntilScene("SignIn"));
		Assert.Equal("Test Remote Action!-hello-77", tip._message.text);
		Assert.False(PreferenceManager.HasUserDataInPref());
	}
}
