/*
 * Fills one mission row from a Mission. The title's visibility and the background sprite depend on
 * whether MissionCenter reports the mission as current. The bar shows the mission's finish ratio
 * as a percentage, and a click passes the mission to the registered callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItem : MonoBehaviour {

	public ValueBar progressBar;
	public Text textTitle;
	public Text textMissionName;
	public Image imageMissionAward;
	public Image imageBackground;
	public Button missionItem;

	private Mission mission;

    private OnMissionItemClicked onMissionItemClicked;

	public void SetMission(Mission aMission){
		mission = aMission;
		bool isDoing = Singleton<MissionCenter>.Instance.IsCurrentMission(mission.id);
		string type = isDoing ? "doing" : "new";
		textTitle.gameObject.SetActive(isDoing);
		textMissionName.text = mission.name;
		// finishRatio is read as a fraction of 1, so 0.5 gives a half-filled bar labelled "50%".
		progressBar.UpdatePercentageValueBar (mission.finishRatio, 1);
		// The path ends in "doing" or "new", so a Sprite must exist under Resources with both
		// names.
		imageBackground.sprite = Resources.Load("Images/Users/Info/Mission/" + type, typeof(Sprite)) as Sprite;
		missionItem.onClick.AddListener (onItemClick);

		imageMissionAward.gameObject.SetActive(mission.HasReward());	
		if(mission.HasReward()) {
			// A failed lookup is logged and leaves the award image showing its previous sprite. A
			// null result also leaves the sprite unchanged, but logs nothing.
			try {
				Monster m = Singleton<PropsManager>.Instance.FindPropsByName(mission.rewardName);
				if(m != null) {
					imageMissionAward.sprite = Singleton<PropsManager>.Instance.GetMonsterSprite(m.id);
				}
			} catch (System.Exception e) {
				Debug.LogError("Reward Not Found: " + e.Message);
			}
		}
	}

    public delegate void OnMissionItemClicked(Mission mission);

    public void setOnMissionItemClickListener(OnMissionItemClicked action) {
        onMissionItemClicked = action;
    }

    /// <summary>
    /// Does nothing until a callback has been set through setOnMissionItemClickListener.
    /// </summary>
    private void onItemClick() {
        if(onMissionItemClicked != null) {
            onMissionItemClicked(mission);
        }
	}
}
