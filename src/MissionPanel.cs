/*
 * Runs a slide-down panel that lists the player's missions from MissionCenter and opens
 * ModalMissionDetail for the mission that is clicked. Each slide-in sets up the list view and
 * refreshes the mission list from MissionCenter. When the player quits, completes or collects a
 * reward in the detail modal, the list is refreshed again. Starting a mission closes this panel
 * and the user-info views.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using RSG;
using RSG.Promises;

public class MissionPanel : SlideDownPanel {
    public ModalMissionDetail modalMissionDetail;
    public ListViewVertical listView;
    public Text hintNoMission;

    private string prefabPath = "Prefabs/Map/Mission/" + "MissionItem";

    void Start() {
        base.init();
        // All four mission events from the detail modal are registered once, at start.
        modalMissionDetail.AddOnMissionQuitListener(onMissionQuit);
        modalMissionDetail.AddOnMissionStartListener(onMissionStart);
        modalMissionDetail.AddOnMissionCompleteListener(onMissionComplete);
        modalMissionDetail.AddOnMissionRewardGetListener(onMissionRewardGet);
    }

    protected override void beforePanelSlidedIn() {
        // The "no missions" hint stays hidden until a refresh finishes, so it cannot flash before
        // the data arrives.
        hintNoMission.gameObject.SetActive(false);
        listView.ClearList();
    }

    protected override void onPanelSlidedIn() {
        init();
        refreshMission();
    }

    protected override void onPanelSlidedOut() {
        // Unlike the other hooks here, slide-out also runs the base class behaviour before
        // clearing the list.
        base.onPanelSlidedOut();
        listView.ClearList();
    }

    private void onMissionAdded(GameObject obj, System.Object data, int order) {
        MissionItem mis = obj.GetComponent<MissionItem>();
        mis.SetMission((Mission)data);
        mis.setOnMissionItemClickListener(onMissionItemClick);
    }

    /// <summary>
    /// The loading modal is hidden after the refresh; a failed refresh shows its error.
    /// </summary>
    private void refreshMission() {
        // No background is used here, unlike the user and message panels, which show theirs with a
        // background.
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.No);
        Singleton<MissionCenter>.Instance.RefreshMissionList()
            .Then(() => {
                // The hint is shown when MissionCenter reports no missions, and the list is still
                // rebuilt from AllMissions.
                hintNoMission.gameObject.SetActive(Singleton<MissionCenter>.Instance.IsNoMission());
                addMissionToListView();
                Singleton<ModalFactory>.Instance.HideLoadingModal();
            })
            .Catch(err => {
                Singleton<ModalFactory>.Instance.HideLoadingModal();
                Singleton<ModalFactory>.Instance.ShowMessage(err.Message);
            });
    }

    private void onMissionItemClick(Mission mission) {
        Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MissionEvents.ClickMissionDetail());
        modalMissionDetail.SetMission(mission);
        modalMissionDetail.Show();
    }

    private void addMissionToListView() {
        listView.ClearList();
        foreach (Mission msn in Singleton<MissionCenter>.Instance.AllMissions()) {
            listView.AddToList(prefabPath, msn);
        }
    }

    private void onMissionStart(Mission mission) {
        Hide();
        // The call to HideInfo is made on every UserInfo object in the scene, not only the one
        // that owns this panel.
        GameObject.FindObjectsOfType<UserInfo>().Each(p => p.HideInfo());
        Singleton<ModalFactory>.Instance.ShowMessage(I2.Loc.ScriptLocalization.Get("Mission/Tip/LetsFighting"));
    }

    private void onMissionQuit(Mission mission) {
        refreshMission();
    }

    private void onMissionComplete(Mission mission) {
        refreshMission();
    }

    private void onMissionRewardGet(Monster reward) {
        refreshMission();
    }

    private void init() {
        listView.InitProperties();
        listView.ClearList();
        // The top padding is larger here, 8% of the screen height, for example 86.4 pixels on a
        // 1080-pixel screen. The bottom padding is 2%.
        listView.SetPaddingTop(Screen.height * 0.08f);
        listView.SetPaddingBottom(Screen.height * 0.02f);
        // The list view calls onMissionAdded for each row it builds, which binds the mission and
        // its click handler.
        listView.SetOnAddedEvent(new ListView.OnItemAdded(onMissionAdded));
    }

}
