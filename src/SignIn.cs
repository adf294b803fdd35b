/*
 * Runs the sign-in screen: Awake shows either the QQ/WeChat panel or the Facebook/Google panel by
 * the build's region and binds those buttons, and Start binds username/password sign-in and the
 * switch to the sign-up scene. Each path reaches doAfterLogin, either through the DoSignIn promise
 * or, for QQ and WeChat, through a callback set on the provider, and doAfterLogin hands control to
 * CharacterManager to pick the next scene.
 */
using System;
using cn.sharesdk.unity3d;
using I2.Loc;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class SignIn : MonoBehaviour {
  public InputField inputUsername;
  public InputField inputPassword;
  public Button btnSignIn;
  public Button btnSignUp;

  public GameObject panelOpenIdGlobal;
  public Button btnFBLogin;
  public Button btnGoogleLogin;
  public Button btnTwitterLogin;

  public GameObject panelOpenIdChina;
  public Button btnQQLogin;
  public Button btnWechatLogin;

  private ShareSDK shareSdk;

  void Start() {
    btnSignIn.onClick.AddListener(() => {
      // Whitespace-only fields count as empty, but the untrimmed text is what gets sent to the
      // provider.
      if (inputUsername.text.Trim() == string.Empty || inputPassword.text.Trim() == string.Empty) {
        Singleton<ModalFactory>.Instance.ShowTip(ScriptLocalization.Get("SignIn/Tip/FieldEmpty"));
        return;
      }
      // Credentials are stored on the shared password provider before DoSignIn is called with it.
      var provider = Singleton<AccountProviderManager>.Instance.providerDalteTo;
      provider.SetUserInfo(inputUsername.text, inputPassword.text);
      Singleton<AccountProviderManager>.Instance.DoSignIn(provider).Then(() => {
        doAfterLogin();
      });
    });
    btnSignUp.onClick.AddListener(() => {
      ScenesController.ToScenes("SignUp");
    });
  }

  /// <summary>
  /// Awake runs before Start, so the open-id buttons are bound before the password buttons.
  /// </summary>
  void Awake() {
    initOpenIdArea();
  }

  private void initOpenIdArea() {
    if (Singleton<BuildConfig>.Instance.IsChinaVersion()) {
      initChinaOpenId();
    } else {
      initGlobalOpenId();
    }
  }

  /// <summary>
  /// Exactly one of the two open-id panels ends up active.
  /// </summary>
  private void toggleOpenIdVisible(bool isChina) {
    panelOpenIdChina.SetActive(isChina);
    panelOpenIdGlobal.SetActive(!isChina);
  }

  private void initGlobalOpenId() {
    toggleOpenIdVisible(false);
    bindGlobalOpenIdEvent();
  }

  private void initChinaOpenId() {
    toggleOpenIdVisible(true);
    bindChinaOpenIdEvent();
  }

  private void bindGlobalOpenIdEvent() {
    btnFBLogin.onClick.AddListener(() => {
      var provider = Singleton<AccountProviderManager>.Instance.providerFacebook;
      Singleton<AccountProviderManager>.Instance.DoSignIn(provider).Then(() => {
        doAfterLogin();
      });
    });
    btnGoogleLogin.onClick.AddListener(() => {
      var provider = Singleton<AccountProviderManager>.Instance.providerGoogle;
      Singleton<AccountProviderManager>.Instance.DoSignIn(provider).Then(() => {
        doAfterLogin();
      });
    });
  }

  private void bindChinaOpenIdEvent() {
    // When no ShareSDK component is found, the QQ and WeChat buttons get no listeners.
    shareSdk = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
    if (shareSdk != null) {
      btnQQLogin.onClick.AddListener(() => {
        var provider = Singleton<AccountProviderManager>.Instance.providerQQ;
        // Success arrives through this callback rather than the promise, and each click sets it
        // again before signing in; on failure the error text is shown and the loading modal
        // hidden.
        provider.SetAfterLoginCallback(() => {
          doAfterLogin();
        });
        Singleton<AccountProviderManager>.Instance.DoSignIn(provider).Catch(err => {
          Singleton<ModalFactory>.Instance.ShowTip(err.Message);
          Singleton<ModalFactory>.Instance.HideLoadingModal();
        });
      });
      btnWechatLogin.onClick.AddListener(() => {
        var provider = Singleton<AccountProviderManager>.Instance.providerWeChat;
        provider.SetAfterLoginCallback(() => {
          doAfterLogin();
        });
        Singleton<AccountProviderManager>.Instance.DoSignIn(provider).Catch(err => {
          Singleton<ModalFactory>.Instance.ShowTip(err.Message);
          Singleton<ModalFactory>.Instance.HideLoadingModal();
        });
      });
    }
  }

  private void doAfterLogin() {
    Singleton<CharacterManager>.Instance.CharacterCheckAndChangeScene();
  }
}
