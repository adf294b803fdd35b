/*
 * Shows a pop-up detail view for one mission and turns its single confirm button into start, quit,
 * complete or claim-reward, depending on whether the mission is the current one and whether it is
 * finished. SetMission fills the view and installs the confirm listener. That listener goes
 * through a confirmation dialog or straight into MissionCenter promises, and when those resolve
 * the dialog hides and raises the matching registered event. Start caches the description rect's
 * height and size before hiding itself, and SetMission relies on that cached rect, so it must run
 * after Start.
 */
using System;
using Valderix;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ModalMissionDetail : ModalBounce
{
	public Image imgBackground;

	public Text hintNoDesc;

	public Text txtInProgress;

	public Text txtMissionName;

	public Text txtRemainTime;

	public Text labelAwardRemainCount;

	public Text txtAwardRemainCount;

	public Text txtMode;

	public Text txtDesc;

	public Image imgAward;

	public ValueBar progressBar;

	public Button btnClose;

	public Button btnConfirm;

	private Mission mission;

	/// <summary>
	/// Height of the description rect as laid out in the scene, captured in Start; setMissionDesc
	/// grows the content only by text that overflows this height.
	/// </summary>
	private float initContentHeight;

	private RectTransform contentRect;

	/// <summary>
	/// Original sizeDelta of the description rect; reset restores it before each mission is shown,
	/// and its x is kept whenever the height changes.
	/// </summary>
	private Vector2 contentOrgSize;

	public delegate void OnMissionStart(Mission mission);

	public delegate void OnMissionQuit(Mission mission);

	public delegate void OnMissionComplete(Mission mission);

	public delegate void OnMissionRewardGet(Monster reward);

	/// <summary>
	/// Listeners are added only through the Add...Listener methods, and nothing in this class
	/// removes them.
	/// </summary>
	private event OnMissionStart onMissionStart;

	private event OnMissionQuit onMissionQuit;

    private event OnMissionComplete onMissionComplete;

    private event OnMissionRewardGet onMissionRewardGet;

	private void Start()
	{
		this.SetModalTransform(base.transform);
		this.btnClose.onClick.AddListener(delegate
		{
			this.Hide();
		});
		// contentRect, initContentHeight and contentOrgSize must be set before the first
		// SetMission, because reset and setMissionDesc both use them.
		this.contentRect = this.txtDesc.transform as RectTransform;
		this.initContentHeight = this.contentRect.rect.height;
		this.contentOrgSize = this.contentRect.sizeDelta;
		this.Hide();
	}

	public void AddOnMissionStartListener(OnMissionStart action)
	{
		this.onMissionStart += action;
	}

	public void AddOnMissionQuitListener(OnMissionQuit action)
	{
		this.onMissionQuit += action;
	}

	public void AddOnMissionCompleteListener(OnMissionComplete action)
	{
		this.onMissionComplete += action;
	}

	public void AddOnMissionRewardGetListener(OnMissionRewardGet action)
	{
		this.onMissionRewardGet += action;
	}

	public void SetMission(Mission aMission)
	{
		// Clearing the confirm button's listeners first keeps repeated SetMission calls from
		// stacking handlers, so one click runs only the action for this mission.
		this.reset();
		this.mission = aMission;
		bool isCurrentMission = Singleton<MissionCenter>.Instance.IsCurrentMission(this.mission.id);
		// The current mission uses the gray art and shows the in-progress label; any other mission
		// uses the golden art.
		string artColor = (!isCurrentMission) ? "golden" : "gray";
		this.txtInProgress.gameObject.SetActive(isCurrentMission);
		this.btnClose.image.sprite = Resources.Load<Sprite>("Images/Users/Info/Mission/exit_" + artColor);
		this.imgBackground.sprite = Resources.Load<Sprite>("Images/Users/Info/Mission/detail_" + artColor);
		this.txtMissionName.text = this.mission.name;
		this.txtRemainTime.text = this.mission.remainTimeText;
		this.txtAwardRemainCount.text = this.mission.rewardCount.ToString();
		this.txtMode.text = ScriptLocalization.Get("Mission/Mode/" + this.mission.mode);
		this.progressBar.UpdatePercentageValueBar(this.mission.finishRatio, 1f);
		this.setMissionDesc();
		// The reward area stays hidden unless the reward name resolves to a prop and its sprite
		// loads; a null result or a thrown exception leaves it hidden, and an exception is also
		// logged.
		this.setRewardAreaVisible(false);
		if (this.mission.HasReward())
		{
			try
			{
				Monster monster = Singleton<PropsManager>.Instance.FindPropsByName(this.mission.rewardName);
				if (monster != null)
				{
					this.imgAward.sprite = Singleton<PropsManager>.Instance.GetMonsterSprite(monster.id);
					this.setRewardAreaVisible(true);
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogError("Reward Not Found: " + ex.Message);
			}
		}
		this.adjustConfirmBtn(isCurrentMission);
		// isCurrentMission is captured at the time the mission is set; if the current mission changes while
		// the dialog is open, the button still acts on the old state.
		this.btnConfirm.onClick.AddListener(delegate
		{
			// Routes the click: a current, complete mission is completed; a current, unfinished
			// one asks to quit; any other mission asks to start.
			if (isCurrentMission)
			{
				if (this.mission.IsComplete())
				{
					this.actionCompleteMission();
				}
				else
				{
					this.actionQuitMission();
				}
			}
			else
			{
				this.actionStartMission();
			}
		});
	}

	/// <summary>
	/// Picks the label key and text colour from the same state the click handler uses. Not current
	/// gives StartMission in #FEC382. Current and unfinished gives QuitMission in #DB462B. Current
	/// and complete gives GetReward or MissionComplete, depending on whether a reward exists, in
	/// #FEC382.
	/// </summary>
	private void adjustConfirmBtn(bool isCurrentMission)
	{
		string actionKey = (!isCurrentMission) ? "StartMission" : "QuitMission";
		string textColor = ((!isCurrentMission || this.mission.IsComplete()) ? "#FEC382" : "#DB462B");
		if (isCurrentMission && this.mission.IsComplete())
		{
			actionKey = ((!this.mission.HasReward()) ? "MissionComplete" : "GetReward");
		}
		Color color = default(Color);
		ColorUtility.TryParseHtmlString(textColor, out color);
		this.btnConfirm.GetComponentInChildren<Text>().text = ScriptLocalization.Get("Mission/Action/" + actionKey);
		this.btnConfirm.GetComponentInChildren<Text>().color = color;
	}

	private void actionCompleteMission()
	{
		// Completion is checked again at click time; if it does not hold, nothing is logged or
		// sent.
		if (this.mission.IsComplete())
		{
			Singleton<AnalyticsManager>.Instance.Log((!this.mission.HasReward()) ? Valderix.AnalyticsEvents.MissionEvents.ClickCompleteMission() : Valderix.AnalyticsEvents.MissionEvents.ClickGetReward());
			this.completeMission().Then(delegate
			{
				this.Hide();
				Singleton<ModalFactory>.Instance.ShowMessage(ScriptLocalization.Get("Mission/Tip/NiceMissionComplete"));
				// A mission with a reward raises the reward event with mission.Reward(), otherwise
				// the completion event with the mission, so only one of the two fires.
				if (this.mission.HasReward())
				{
					this.onMissionRewardGet(this.mission.Reward());
				}
				else
				{
					this.onMissionComplete(this.mission);
				}
			});
		}
	}

	private void actionQuitMission()
	{
		// Missions whose mode is not MODE_DEFAULT get a different confirmation text; quitMission
		// is passed as the dialog's callback.
		string confirmKey = ((!(this.mission.mode == Mission.MODE_DEFAULT)) ? "Mission/Confirm/QuitNonGeneralMission" : "Mission/Confirm/QuitMission");
		Singleton<ModalFactory>.Instance.ShowConfirm(Modal.ConfirmType.YesNo, ScriptLocalization.Get(confirmKey), quitMission);
	}

	private void actionStartMission()
	{
		// Another mission already in progress has to be quit first, so the user confirms and
		// giveUpBeforeStart chains the quit and the start.
		if (Singleton<MissionCenter>.Instance.HasInProgressMission())
		{
			Singleton<ModalFactory>.Instance.ShowConfirm(Modal.ConfirmType.YesNo, ScriptLocalization.Get("Mission/Tip/QuitMissionBeforeStart"), giveUpBeforeStart);
		}
		else
		{
			this.startMission();
		}
	}

	/// <summary>
	/// Quits the running mission and then starts this one, in that order, because the start waits
	/// on the quit promise; the loading modal is hidden here if both succeed, and by MissionCenter
	/// when either fails.
	/// </summary>
	private void giveUpBeforeStart()
	{
		Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
		Singleton<MissionCenter>.Instance.QuitCurrentMission().Then(delegate
		{
			Singleton<MissionCenter>.Instance.StartMission(this.mission.id).Then(delegate
			{
				this.onMissionStart(this.mission);
				this.Hide();
				Singleton<ModalFactory>.Instance.HideLoadingModal();
			});
		});
	}

	private void startMission()
	{
		Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MissionEvents.ClickStartMission());
		Singleton<MissionCenter>.Instance.StartMission(this.mission.id).Then(delegate
		{
			this.Hide();
			this.onMissionStart(this.mission);
		});
	}

	private void quitMission()
	{
		Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MissionEvents.ClickQuitMission());
		Singleton<MissionCenter>.Instance.QuitMission(this.mission.id).Then(delegate
		{
			this.onMissionQuit(this.mission);
			this.Hide();
		});
	}

	private RSG.IPromise completeMission()
	{
		return Singleton<MissionCenter>.Instance.FinishMission(this.mission.id);
	}

	private void setRewardAreaVisible(bool visible)
	{
		this.txtAwardRemainCount.gameObject.SetActive(visible);
		this.labelAwardRemainCount.gameObject.SetActive(visible);
		this.imgAward.gameObject.SetActive(visible);
	}

	private void setMissionDesc()
	{
		// The no-description hint shows when the text is null, empty or whitespace only; the text
		// is still assigned so preferredHeight reflects it.
		this.hintNoDesc.gameObject.SetActive(this.mission.description == null || this.mission.description.Trim() == string.Empty);
		this.txtDesc.text = this.mission.description;
		// Only overflow beyond the scene height counts. With initContentHeight 200 and
		// preferredHeight 350, extraHeight is 150, sizeDelta becomes (original x, 150) and local
		// position becomes (original x, -150). Any text up to 200 tall leaves extraHeight at 0.
		float extraHeight = 0f;
		if (this.txtDesc.preferredHeight >= this.initContentHeight)
		{
			extraHeight = this.txtDesc.preferredHeight - this.initContentHeight;
		}
		this.contentRect.sizeDelta = new Vector2(this.contentOrgSize.x, extraHeight);
		this.contentRect.localPosition = new Vector2(this.contentOrgSize.x, -extraHeight);
	}

	private void reset()
	{
		this.mission = null;
		this.txtDesc.text = string.Empty;
		this.btnConfirm.onClick.RemoveAllListeners();
		// Returns the description rect to its scene size before the next mission is laid out.
		this.contentRect.sizeDelta = this.contentOrgSize;
	}
}
