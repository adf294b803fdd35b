/*
 * Switches between the game, password and account tabs of the settings panel and closes it,
 * logging the close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Valderix;
using Valderix.AnalyticsEvents;

public class SettingPanel : MonoBehaviour {

	public enum Tabs
	{
		game,
		password,
		account
	}

	public GameSetting gamePanel;
	public PasswordSetting passwordPanel;
	public AccountSetting accountPanel;
	public Button btnClosePanel;

	void Start () {
		btnClosePanel.onClick.AddListener(()=> {
			CloseSettingPanel();
		});
	}

	public void changeToPanel(Tabs tab) {
		// All three tabs are hidden first, so at most one is active afterward.
		gamePanel.gameObject.SetActive (false);
		passwordPanel.gameObject.SetActive (false);
		accountPanel.gameObject.SetActive (false);
		switch (tab) {
		case Tabs.game:
			gamePanel.gameObject.SetActive (true);
			break;
		case Tabs.password:
			passwordPanel.gameObject.SetActive (true);
			break;
		case Tabs.account:
			accountPanel.gameObject.SetActive (true);
			break;
		}
	}

	public void ShowSettingPanel() {
		transform.gameObject.SetActive (true);
		// Opening always starts on the game tab.
		changeToPanel (Tabs.game);
	}
	
	public void CloseSettingPanel() {
        Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ClickBack());
		transform.gameObject.SetActive (false);
	}

}
