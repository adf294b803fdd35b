/*
 * Handles the password tab: switches to the other settings tabs and submits a password change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using System;
using Valderix;
using Valderix.AnalyticsEvents;

public class PasswordSetting : MonoBehaviour {

	public Button btnGameTab;
	public Button btnAccountTab;
	public Button btnPasswordSubmit;
  
    public SettingPanel setting;
    public InputField inputOldPassword;
	public InputField inputPassword;
	public InputField inputPasswordAgain;


	void Start() {

		btnGameTab.onClick.AddListener(() =>
		{
      Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ClickPanelSound());
			setting.changeToPanel(SettingPanel.Tabs.game);
		});
		btnAccountTab.onClick.AddListener(() =>
		{
      Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ClickPanelLanguage());
			setting.changeToPanel(SettingPanel.Tabs.account);
		});
		btnPasswordSubmit.onClick.AddListener(() =>
		{
      Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ClickPasswordOk());
      // CheckChangePassword returns an empty string when the three inputs pass its checks; any
      // other result is shown to the user as the error tip.
      var checkedPassword = User.CheckChangePassword(inputOldPassword.text, inputPassword.text, inputPasswordAgain.text);
			if (checkedPassword == string.Empty)
			{
				// A loading modal covers the panel until the request settles either way.
				Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
				Singleton<UserManager>.Instance.DoChangePassword(inputOldPassword.text, inputPassword.text)
				.Then(() => {
					Singleton<ModalFactory>.Instance.HideLoadingModal();
					// Only on success is the new password stored in preferences and all three
					// fields cleared.
					PreferenceManager.Password = inputPassword.text;
					Singleton<ModalFactory>.Instance.ShowTip(
                  ScriptLocalization.Get("MainMenu/Setting/ChangePasswordSuccess"),null);
					inputOldPassword.text = string.Empty;
					inputPassword.text = string.Empty;
					inputPasswordAgain.text = string.Empty;
                    Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ChangePasswordSuccess());
				}).Catch((err) => {
					Singleton<ModalFactory>.Instance.HideLoadingModal();
					// Failure shows the localized failure text with the error message on a second
					// line.
					Singleton<ModalFactory>.Instance.ShowTip(ScriptLocalization.Get("MainMenu/Setting/ChangePasswordFailed")+"\n"+err.Message,null);
				});
			}
			else
			{
				Singleton<ModalFactory>.Instance.HideLoadingModal();
				Singleton<ModalFactory>.Instance.ShowTip(checkedPassword,null);
			}
		});

	}

}
