/*
 * Runs the account-creation screen: it fetches the terms-of-use text, then wires the buttons, and
 * may open a region chooser. A valid form goes to DoSignUp, after which the same credentials sign
 * in through the password provider and the user moves to the HexagonMap scene, with one loading
 * modal covering the chain and any step's error shown as a tip.
 */
using Valderix;
using AnalyticsEvents = Valderix.AnalyticsEvents;
using I2.Loc;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class SignUp : MonoBehaviour {
  public InputField inputUsername;
  public InputField inputPassword;
  public InputField inputPasswordAgain;
  public Button btnSignUp;
  public Button btnExit;
  public Button btnShowTermsOfUse;
  public Toggle toggleAccept;
  public ModalChooseRegion modalChooseRegion;

  private string termsOfUse = string.Empty;

  void Start() {
    // Buttons get listeners once the terms of use load or their failure is shown.
    fetchTermsOfUse().Catch(err => {
      Singleton<ModalFactory>.Instance.ShowTip(err.Message);
    }).Then(() => {
      bindEvent();
    });
    // The region modal opens after a 0.2-second delay, independent of the terms fetch.
    if (AppInfo.NeedChooseRegion()) {
      Singleton<TimerUtil>.Instance.WaitFor(0.2f).Then(() => {
        modalChooseRegion.Show();
      });
    }
  }

  private void bindEvent() {
    btnExit.onClick.AddListener(() => {
      ScenesController.Back();
    });
    btnShowTermsOfUse.onClick.AddListener(() => {
      Singleton<ModalFactory>.Instance.ShowTip(termsOfUse);
    });
    // The sign-up button is shown only while the accept toggle is on; its starting state is
    // whatever the scene sets.
    toggleAccept.onValueChanged.AddListener(isOn => {
      btnSignUp.gameObject.SetActive(isOn);
    });
    btnSignUp.onClick.AddListener(() => {
      signUp();
    });
  }

  private void signUp() {
    // An empty result means the inputs passed; anything else is the message to show.
    string message = User.CheckSignUpData(inputUsername.text, inputPassword.text, inputPasswordAgain.text);
    if (message == string.Empty) {
      Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
      Singleton<AccountProviderManager>.Instance.DoSignUp(inputUsername.text, inputPassword.text).Then(() => {
        // Set as soon as DoSignUp succeeds, so the flag stays set even if the sign-in that follows
        // fails.
        PreferenceManager.IsFirstLogin = true;
        var provider = Singleton<AccountProviderManager>.Instance.providerDalteTo;
        provider.SetUserInfo(inputUsername.text, inputPassword.text);
        return Singleton<AccountProviderManager>.Instance.DoSignIn(provider);
      }).Then(() => {
        Singleton<ModalFactory>.Instance.HideLoadingModal();
        Singleton<AnalyticsManager>.Instance.Log(AnalyticsEvents.SignUpEvents.SignUpSuccess(Singleton<UserManager>.Instance.CurrentGc().id));
        ScenesController.ToScenes("HexagonMap");
      }).Catch(err => {
        var errorMessage = err.Message;
        if (errorMessage == "AlreadyTaken") {
          errorMessage = ScriptLocalization.Get("SignIn/Tip/AccountTaken");
        }
        Singleton<ModalFactory>.Instance.HideLoadingModal();
        Singleton<ModalFactory>.Instance.ShowTip(errorMessage);
      });
    } else {
      Singleton<ModalFactory>.Instance.HideLoadingModal();
      Singleton<ModalFactory>.Instance.ShowTip(message);
    }
  }

  private IPromise fetchTermsOfUse() {
    return Singleton<RequestManager>.Instance.DoQuery(APIBase.TermsOfUse()).Then(res => {
      // Kept for the terms button; if the fetch fails it stays empty and that button shows an
      // empty tip.
      termsOfUse = res.DataJSONObject().Value;
      return Promise.Resolved();
    });
  }
}
