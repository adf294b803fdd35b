/*
 * Signs in, signs up and signs out through the real screens, loading scenes the way the game does,
 * and checks the server's accounts, the stored preferences and the tips shown. AccountTest
 * registers the scenes for a country index. Its helpers open a scene and wait for it, sign in with
 * typed fields, or open sign-up once its terms have loaded. The tests cover password and social
 * sign-in per country, each sign-up rule, tip timing, escape to quit, a changed password carrying
 * over to the next launch, and log out.
 */
using cn.sharesdk.unity3d;
using Facebook.Unity;
using GooglePlayGames;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scenes the sign-in jobs pass through (scenes are engine assets): the first scene, the sign-in and sign-up
// screens, and the scenes they lead to, holding only the objects every scene holds.
public abstract class AccountTest : GameTest
{
	protected static void Register(int country = 0)
	{
		// The registrations are made again on every call, so each Open can pick the country anew.
		Scenes.Register(country);
		EngineLoop.RegisterScene("SignIn", () => {
			Scenes.Common(country);
			// Only country 0 gets the ShareSDK object in its sign-in scene. The QQ and Wechat
			// cases run with that country.
			if (country == 0) SceneKit.Add<ShareSDK>("ShareSDK");
			SceneKit.Add<SignIn>();
		});
		EngineLoop.RegisterScene("SignUp", () => {
			Scenes.Common(country);
			SceneKit.Add<SignUp>();
		});
		EngineLoop.RegisterScene("CharacterSelect", () => Scenes.Common(country));
		EngineLoop.RegisterScene("HexagonMap", () => Scenes.Common(country));
	}

	// Goes to a scene as the game does and runs until its screen has started.
	protected static T Open<T>(string scene, int country = 0) where T : Component
	{
		Register(country);
		ScenesController.ToScenes(scene);
		RunUntilScene(scene);
		// One more step after the scene name changes, so the screen's start has run before it is
		// searched for.
		EngineLoop.Step();
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	protected static bool RunUntilScene(string scene, float seconds = 20f)
	{
		// The default wait is 20 seconds, longer than most waits here, because it covers a whole
		// scene load.
		return RunUntil(() => Application.loadedLevelName == scene, seconds);
	}

	protected static string Tip { get { return Modal("ModalTip")._message.text; } }

	protected static void SignInAs(string account, string password)
	{
		SignIn screen = Open<SignIn>("SignIn");
		screen.inputUsername.text = account;
		screen.inputPassword.text = password;
		screen.btnSignIn.onClick.Invoke();
		// The wait ends on leaving SignIn for any scene. Callers that need a particular scene
		// check it themselves.
		Assert.True(RunUntil(() => Application.loadedLevelName != "SignIn"));
		EngineLoop.Step();
	}

	// The sign-up screen, once its terms of use have loaded (its buttons answer only then).
	protected static SignUp OpenSignUp()
	{
		SignUp screen = Open<SignUp>("SignUp");
		// The terms button is pressed again on each check until the tip holds the terms. Presses
		// made before loading finishes have no effect.
		Assert.True(RunUntil(() => {
			screen.btnShowTermsOfUse.onClick.Invoke();
			return Tip.Contains("Terms of use");
		}));
		screen.toggleAccept.isOn = true;
		return screen;
	}
}

public class SignInTests : AccountTest
{
	[Fact]
	public void SignInWithPasswordGoesToMap()
	{
		// The name is typed with a capital letter, and the stored token and character still belong
		// to the lowercase account.
		SignInAs("Alice", "secret");
		Assert.Equal("HexagonMap", Application.loadedLevelName);
		Assert.Equal(World.ByName("alice").Token, PreferenceManager.AccessToken);
		Assert.Equal(1, UserManager.Instance.CurrentGc().character_id);
	}

	// A scene with no start tasks leaves its loading modal hidden, as the scene has it.
	[Fact]
	public void SignInScreenIsNotCoveredByTheLoadingModal()
	{
		Register();
		// This replaces the registration Register just made for SignIn. The only change is that
		// the modal at index 5 of the factory starts hidden, as in the scene asset.
		EngineLoop.RegisterScene("SignIn", () => {
			Scenes.Common();
			UnityEngine.Object.FindObjectOfType<ModalFactory>().modals[5].modalPanelObject.SetActive(false);
		});
		ScenesController.ToScenes("SignIn");
		Assert.True(RunUntilScene("SignIn"));
		EngineLoop.Step();
		Assert.False(Modal("ModalLoadingProgress").modalPanelObject.activeSelf);
	}

	// The page of the game's own site signs in with the password as typed.
	[Fact]
	public void SignInPageGetsThePasswordAsTyped()
	{
		World.NewAccount("dave", "p&ss w0rd+1", "Dave", 1);
		UniWebView.LoadedUrls.Clear();
		SignInAs("dave", "p&ss w0rd+1");
		// Exactly one loaded page may go to the sign-in path, otherwise Single throws.
		Uri page = new Uri(UniWebView.LoadedUrls.Single(url => url.Contains("/api/sign_in")));
		// ParseQueryString decodes the query. A '+' sent raw would come back as a space, and a raw
		// '&' would cut the value short, so the password only matches if it was encoded.
		Assert.Equal("p&ss w0rd+1", System.Web.HttpUtility.ParseQueryString(page.Query)["password"]);
	}

	[Fact]
	public void SignInShowsEmptyFieldAndServerError()
	{
		SignIn screen = Open<SignIn>("SignIn");
		screen.inputUsername.text = "alice";
		// A password of spaces only counts as empty, so no request is made and the tip appears at
		// once.
		screen.inputPassword.text = "  ";
		screen.btnSignIn.onClick.Invoke();
		Assert.Equal(Term("SignIn/Tip/FieldEmpty"), Tip);
		screen.inputPassword.text = "wrong";
		screen.btnSignIn.onClick.Invoke();
		// The server's error code is shown as the tip. The scene stays SignIn and no token is
		// stored.
		Assert.True(RunUntil(() => Tip == "WRONG_ACCOUNT_OR_PASSWORD"));
		Assert.Equal("SignIn", Application.loadedLevelName);
		Assert.Equal("", PreferenceManager.AccessToken);
	}

	// OK closes the tip a moment later; a tip shown again in that moment stays on show.
	[Fact]
	public void ATipShownRightAfterOkStaysOnShow()
	{
		SignIn screen = Open<SignIn>("SignIn");
		screen.btnSignIn.onClick.Invoke();
		Modal tip = Modal("ModalTip");
		// OK and the next sign-in press come back to back. After half a second the second tip is
		// still on show with its text.
		tip._btnPositive.onClick.Invoke();
		screen.btnSignIn.onClick.Invoke();
		RunUntil(() => false, 0.5f);
		Assert.True(tip.modalPanelObject.activeSelf);
		Assert.Equal(Term("SignIn/Tip/FieldEmpty"), Tip);
	}

	[Theory]
	[InlineData(1, "btnFBLogin", "facebook_")]
	[InlineData(1, "btnGoogleLogin", "google_")]
	[InlineData(0, "btnQQLogin", "qq_")]
	[InlineData(0, "btnWechatLogin", "wechat_")]
	public void SocialSignInMakesAnAccountAndSignsIn(int country, string button, string account)
	{
		// All three providers answer with the same user. The account becomes the button's prefix
		// plus that user in lower case, for example facebook_u7.
		FB.TestUser = PlayGamesPlatform.TestUser = ShareSDK.TestUser = "U7";
		SignIn screen = Open<SignIn>("SignIn", country);
		((Button)typeof(SignIn).GetField(button).GetValue(screen)).onClick.Invoke();
		Assert.True(RunUntilScene("CharacterSelect"));
		Assert.Equal(account + "u7", UserManager.Instance.CurrentUser().account);
		Assert.True(PreferenceManager.HasUserDataInPref());
	}

	[Fact]
	public void SignUpShowsTermsThenSignsInAndGoesToMap()
	{
		SignUp screen = OpenSignUp();
		Assert.Equal(StandInServer.GameServer.TermsOfUse, Tip);
		Assert.True(screen.btnSignUp.gameObject.activeSelf);
		screen.inputUsername.text = "Newbie";
		screen.inputPassword.text = screen.inputPasswordAgain.text = "password1";
		screen.btnSignUp.onClick.Invoke();
		// The new account is stored in lower case with its password, and the first-login flag is
		// set.
		Assert.True(RunUntilScene("HexagonMap"));
		Assert.Equal("password1", World.ByName("newbie").Password);
		Assert.Equal("newbie", UserManager.Instance.CurrentUser().account);
		Assert.True(PreferenceManager.IsFirstLogin);
	}

	[Theory]
	[InlineData(" ", "password1", "password1", "SignIn/Tip/FieldEmpty")]
	[InlineData("abc", "password1", "password1", "SignUp/Tip/Username4To15")]
	[InlineData("abcd", "pass1", "pass1", "SiisHn/Jwj/Fma9Uu903")]
	[InlineData("abcd", "password1", "password2", "SignUp/Tip/PwdNotEqual")]
	[InlineData("Jay-Bird!", "password1", "password1", "SignUp/Tip/UsernameAZ09")]
	[InlineData("abcd", "Hay bale 2026!", "Hay bale 2026!", "SignUp/Tip/PwdAZ09")]
	[InlineData("alice", "password1", "password1", "SignIn/Tip/AccountTaken")]
	public void SignUpShowsEachRule(string account, string password, string again, string tip)
	{
		// Each case breaks one rule: a blank name, 3 letters against 4 to 15, a 5-character
		// password against 8 to 128, passwords that differ, a symbol in the name or password, or a
		// name already taken.
		SignUp screen = OpenSignUp();
		screen.inputUsername.text = account;
		screen.inputPassword.text = password;
		screen.inputPasswordAgain.text = again;
		screen.btnSignUp.onClick.Invoke();
		Assert.True(RunUntil(() => Tip == Term(tip), 5f));
		// The world still holds its three seeded accounts, so no case created one.
		Assert.Equal(3, World.Accounts.Count);
	}

	[Fact]
	public void SignUpWithoutTermsShowsTheFailureAndStillExits()
	{
		Open<SignIn>("SignIn");
		// The sign-in scene is opened before the server stops. Sign-up's terms request then fails,
		// and exit must still lead back.
		Server.StopAsync().Wait();
		SignUp screen = Open<SignUp>("SignUp");
		Assert.True(RunUntil(() => Tip == Term("Request/Failed")));
		screen.btnExit.onClick.Invoke();
		Assert.True(RunUntilScene("SignIn"));
	}

	[Fact]
	public void EscapeOnSignInAsksToQuit()
	{
		Open<SignIn>("SignIn");
		Input.SetKey(KeyCode.Escape, true);
		Assert.True(RunUntil(() => Modal("ModalConfirm")._message.text == Term("Global/QuitConfirm")));
		Assert.Equal(0, Application.QuitCount);
		Modal("ModalConfirm")._btnPositive.onClick.Invoke();
		// Quit is counted only after the confirm's positive button, not when the modal is shown.
		Assert.Equal(1, Application.QuitCount);
	}

	[Fact]
	public void ChangedPasswordServesTheNextAutomaticSignIn()
	{
		World.NewAccount("carol", "password1", "Carol", 1);
		SignInAs("carol", "password1");
		PasswordSetting screen = null;
		EngineLoop.Build(() => screen = SceneKit.Add<PasswordSetting>());
		EngineLoop.Step();
		// Fills the three fields, presses submit and waits up to 5 seconds for the given tip.
		void Submit(string old, string next, string again, string tip)
		{
			screen.inputOldPassword.text = old;
			screen.inputPassword.text = next;
			screen.inputPasswordAgain.text = again;
			screen.btnPasswordSubmit.onClick.Invoke();
			Assert.True(RunUntil(() => Tip == tip, 5f));
		}
		// The old password here is 6 characters, and the length rule refuses it even though the
		// new one is long enough.
		Submit("secret", "NewPass99", "NewPass99", Term("SiisHn/Jwj/Fma9Uu903"));
		Submit("password1", "NewPass99", "NewPass98", Term("SignUp/Tip/PwdNotEqual"));
		// A wrong old password reaches the server. Its error code follows the failure text after a
		// line break.
		Submit("password2", "NewPass99", "NewPass99", Term("MainMenu/Setting/ChangePasswordFailed") + "\nWRONG_PASSWORD");
		Submit("password1", "NewPass99", "NewPass99", Term("MainMenu/Setting/ChangePasswordSuccess"));
		Assert.Equal("NewPass99", World.ByName("carol").Password);
		Restart();
		Register();
		// After a restart, the stored sign-in with the new password passes and lands on character
		// select.
		Assert.Equal("CharacterSelect", Launch());
	}

	[Fact]
	public void LogOutClearsTheAccountAndGoesBackToSignIn()
	{
		SignInAs("alice", "secret");
		AccountSetting screen = null;
		EngineLoop.Build(() => screen = SceneKit.Add<AccountSetting>());
		RunUntil(() => screen.txtAccount.text == "alice");
		screen.btnLogout.onClick.Invoke();
		Assert.True(RunUntilScene("SignIn"));
		// Logging out clears both the stored user data and the current user.
		Assert.False(PreferenceManager.HasUserDataInPref());
		Assert.Null(UserManager.Instance.CurrentUser());
	}
}
