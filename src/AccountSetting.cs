/*
 * Runs the account section of the settings panel. The tab buttons log an analytics event and
 * switch the SettingPanel tab, and logout signs out through AccountProviderManager. Start picks
 * what to show from the build country. For "China" it shows the account row, with either the
 * user's account name or the login provider ID plus that provider's icon; for other countries it
 * shows the region switch. A region toggle starts a course switch behind a loading modal and
 * reloads the map scene on success, and a failed global switch falls back to joining the
 * integrated course.
 */
using UnityEngine;
using UnityEngine.UI;
using Valderix;
using RSG;

public class AccountSetting : MonoBehaviour {

    public Transform panelAccountInfo;
    public Transform panelSwitchRegion;
    public Toggle toggleRegionTaiwan;
    public Toggle toggleRegionGlobal;
    public Button btnGameTab;
    public Button btnPasswordTab;
    public Button btnLogout;
    public Text txtAccount;
    public Image imgOpenID;
    public SettingPanel setting;

    private void Start()
    {

        btnGameTab.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.SettingsEvents.ClickPanelSound());
            setting.changeToPanel(SettingPanel.Tabs.game);
        });
        btnPasswordTab.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.SettingsEvents.ClickPanelPassword());
            setting.changeToPanel(SettingPanel.Tabs.password);
        });
        btnLogout.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickLogOut());
            Singleton<AccountProviderManager>.Instance.SignOut();
        });

        // This must run before addToggleListener. Presetting toggleRegionGlobal.isOn here then
        // raises no listener, so opening the panel does not start a course switch.
        this.adjuestInfoByVersion ();
        this.addToggleListener ();
    }

    private void adjuestInfoByVersion() {

        // Both panels start hidden so that exactly one is shown: the account panel for "China" and
        // the region panel for every other country.
        panelAccountInfo.gameObject.SetActive (false);
        panelSwitchRegion.gameObject.SetActive (false);

        if (Singleton<BuildConfig>.Instance.Country == "China")
        {
            panelAccountInfo.gameObject.SetActive (true);
            imgOpenID.gameObject.SetActive (false);

            // Only the "DalteTo" provider shows the user's own account name. Any other provider
            // shows the stored provider ID with its icon.
            if(PreferenceManager.LoginProvider == "DalteTo")
            {
                txtAccount.text = Singleton<UserManager>.Instance.CurrentUser ().account;
            }
            else
            {
                txtAccount.text = PreferenceManager.LoginProviderID;
                imgOpenID.gameObject.SetActive(true);
                imgOpenID.sprite = Resources.Load<Sprite>(this.openIdImagePath());
            }
        }

        else {
            panelSwitchRegion.gameObject.SetActive (true);
            // Only the global toggle is preset here; the Taiwan toggle keeps its scene value.
            toggleRegionGlobal.isOn = Singleton<UserManager>.Instance.CurrentGc ().IsInIntegratedCourse ();
        }

    }

    /// <summary>
    /// Builds a Resources path by appending a suffix for each known provider. For example, "QQ"
    /// gives "Images/Users/Login/OpenIDs/login_icon_qq". A provider not in the switch gets the bare
    /// prefix.
    /// </summary>
    private string openIdImagePath() {

        string openIdImgName = "Images/Users/Login/OpenIDs/login_icon_";
        string provider = PreferenceManager.LoginProvider;

        switch (provider)
        {
        case "QQ":
            openIdImgName += "qq";
            break;
        case "ProviderWeChat":
            openIdImgName += "wechat";
            break;
        case "Facebook":
            openIdImgName += "f_acebook";
            break;
        case "Google":
            openIdImgName += "google";
            break;
        }

        return openIdImgName;
    }

    private void addToggleListener() {
        toggleRegionTaiwan.onValueChanged.AddListener (onToggleTaiwan);
        toggleRegionGlobal.onValueChanged.AddListener (onToggleGlobal);
    }

    /// <summary>
    /// Only the turn-on event acts, and the false value is ignored. On failure the modal is closed,
    /// the error shows as a tip, and no reload happens.
    /// </summary>
    private void onToggleTaiwan(bool isOn) {
        if (isOn) {
            Singleton<ModalFactory>.Instance.ShowLoadingModal (ModalFactory.HasBackground.Yes);
            Singleton<CourseManager>.Instance.SwitchToTaiwanCourse ().Then (() => {
                Singleton<ModalFactory>.Instance.HideLoadingModal ();
                Singleton<MapSceneManager>.Instance.ReloadScene ();
            }).Catch (err => {
                Singleton<ModalFactory>.Instance.HideLoadingModal ();
                Singleton<ModalFactory>.Instance.ShowTip (err.Message);
            });
        }
    }

    private void onToggleGlobal(bool isOn) {
        if (isOn) {
            Singleton<ModalFactory>.Instance.ShowLoadingModal (ModalFactory.HasBackground.Yes);
            Singleton<CourseManager>.Instance.SwitchToIntegratedCourse ().Then (() => {
                Singleton<ModalFactory>.Instance.HideLoadingModal ();
                Singleton<MapSceneManager>.Instance.ReloadScene ();
            }).Catch(err => {
                joinIntegratedCourse().Then(() => {
                    Singleton<MapSceneManager>.Instance.ReloadScene ();
                });
            });
        }
    }

    /// <summary>
    /// On success this hides the loading modal and resolves. On failure it turns the Taiwan toggle
    /// back on, which raises onValueChanged and so runs onToggleTaiwan if that toggle was off. It
    /// then hides the modal, shows the error, and rethrows so the caller's reload is skipped.
    /// </summary>
    private IPromise joinIntegratedCourse() {
        ValderixRequest query = APICoursesLobby.JoinIntegratedCourse ("student");
        return Singleton<RequestManager>.Instance.DoQuery (query).Then (res => {
            Singleton<ModalFactory>.Instance.HideLoadingModal ();
            return Promise.Resolved ();
        }).Catch (err => {
            toggleRegionTaiwan.isOn = true;
            Singleton<ModalFactory>.Instance.HideLoadingModal ();
            Singleton<ModalFactory>.Instance.ShowTip (err.Message);
            throw err;
        });
    }
}
