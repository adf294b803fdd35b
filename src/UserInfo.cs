/*
 * Slides an info panel and two rope objects down from above the screen and back up. It also wires
 * the panel's buttons to analytics logging and to toggling sub-panels. Start records each object's
 * placed position, derives a bounce point and a hidden point one screen height above it, and moves
 * all three objects to the hidden point. TogglePanel chooses to show or hide from _isPanelHidden
 * and is ignored while _isSliding is set; both flags change only when the last animation's promise
 * settles. Showing plays a drop-and-bounce for each object with staggered starts, while hiding
 * moves all three up together over showTime.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using RSG;

public class UserInfo : MonoBehaviour {

    public GameObject infoPanel;
    public GameObject RopeL;
    public GameObject RopeR;
    public float intenseRatio = 20f;
    public float showTime = 0.3f;
	public float ropeLShowTime = 0.15f;
	public float ropeRShowTime = 0.3f;
	public float bounceTime = 0.1f;

    public Button btnBack;

   
    public Button btnProfile;
    public Button btnMessage;
    public Button btnMoster;
    public Button btnRanking;
    public Button btnMission;
    public Button btnMode;

    /// <summary>
    /// Starts true because InitialPositions moves everything to the hidden positions.
    /// </summary>
    private bool _isPanelHidden = true;
    private bool _isSliding = false;

    private Vector3 _origPosition;
	private Vector3 _origPositionRL;
	private Vector3 _origPositionRR;
    private Vector3 _intensePositionUp;
	private Vector3 _intensePositionRLUp;
	private Vector3 _intensePositionRRUp;
    private Vector3 _hidePosition;
	private Vector3 _hidePositionRL;
	private Vector3 _hidePositionRR;

	public RankingPanel rankingPanel;

	public MessagePanel messagePanel;

	public UserInfoPanel userInfoPanel;

	public MissionPanel missionPanel;

	public bool IsPanelHidden{ get{ return _isPanelHidden; } }

    void Start ()
    {
        InitialPositions();
        if(btnBack != null) {
            btnBack.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoBack());
                TogglePanel();
            });
        }

        if (btnProfile != null) {
            btnProfile.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoProfile());
                if (userInfoPanel!=null)
                {
                    userInfoPanel.TogglePanel();
                }
            });
        }
        if (btnMessage != null) {
            btnMessage.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoMessage());
                if (messagePanel!=null)
                {
                    messagePanel.TogglePanel();
                }
            });
        }
        // The monster and mode buttons only log an analytics event and open nothing.
        if (btnMoster != null) {
            btnMoster.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoMonsters());
            });
        }
        if (btnRanking != null) {
            btnRanking.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoRanking());
                if (rankingPanel!=null)
                {
                    rankingPanel.TogglePanel();
                }
            });
        }
        if (btnMission != null) {
            btnMission.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoMissionBook());
                if (missionPanel!=null)
                {
                    missionPanel.TogglePanel();
                }
            });
        }
        if (btnMode != null) {
            btnMode.onClick.AddListener(() => {
                AnalyticsManager.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.ClickUserInfoMode());
            });
        }
    }

	// Update is called once per frame
	void Update ()
    {
	}

    private void InitialPositions()
    {
        _origPosition = infoPanel.transform.position;
		_origPositionRL = RopeL.transform.position;
		_origPositionRR = RopeR.transform.position;
        // Screen.height 1080 and intenseRatio 20 put the bounce point 54 units above the placed
        // position; the hide point is 1080 above it.
        _intensePositionUp = new Vector3(_origPosition.x, _origPosition.y + Screen.height / intenseRatio, _origPosition.z);
		_intensePositionRLUp = new Vector3(_origPositionRL.x, _origPositionRL.y + Screen.height / intenseRatio, _origPositionRL.z);
		_intensePositionRRUp = new Vector3(_origPositionRR.x, _origPositionRR.y + Screen.height / intenseRatio, _origPositionRR.z);
        _hidePosition = new Vector3(_origPosition.x, _origPosition.y + Screen.height, _origPosition.z);
		_hidePositionRL = new Vector3(_origPositionRL.x, _origPositionRL.y + Screen.height, _origPositionRL.z);
		_hidePositionRR = new Vector3(_origPositionRR.x, _origPositionRR.y + Screen.height, _origPositionRR.z);
        infoPanel.transform.position = _hidePosition;
        RopeL.transform.position = _hidePositionRL;
        RopeR.transform.position = _hidePositionRR;
    }

    public void TogglePanel()
    {
        if(_isSliding) {
            return;
        }

        if (_isPanelHidden)
        {
            ShowInfo();
        }
        else
        {
            HideInfo();
        }
    }

    public void ShowInfo()
    {
        _isSliding = true; // update to true to avoid continuous calling on ShowInfo before _isPanelHidden is false
        // The left rope starts after ropeLShowTime and the right rope after ropeRShowTime. Only
        // the right rope's chain clears the flags; with the defaults, the panel, left rope and
        // right rope finish at 0.5, 0.65 and 0.8 s.
        PanelIn(infoPanel, _origPosition, _intensePositionUp, UpdateInfoPanel);
		// let RopeL and RopeR stay longer than infoPanel
		Singleton<TimerUtil>.Instance
			.WaitFor(ropeLShowTime)
			.Then(() => { 
			return PanelIn(RopeL, _origPositionRL, _intensePositionRLUp, UpdateInfoRopeL); 
		});
		Singleton<TimerUtil>.Instance.WaitFor(ropeRShowTime)
			.Then(() => { 
			return PanelIn(RopeR, _origPositionRR, _intensePositionRRUp, UpdateInfoRopeR); 	
		})
			.Done(() => {
			_isSliding = false;
			_isPanelHidden = false;	
		});
    }

    public void HideInfo()
    {
        _isSliding = true; // update to true to avoid continuous calling on HideInfo before _isPanelHidden is true
        // Each move starts from the object's current position. All three run in parallel for
        // showTime, and only the right rope's promise resets the flags.
        Singleton<AnimationUtil>.Instance.AnimateMove(infoPanel.transform.position, _hidePosition, showTime, UpdateInfoPanel);
        Singleton<AnimationUtil>.Instance.AnimateMove(RopeL.transform.position, _hidePositionRL, showTime, UpdateInfoRopeL);
		Singleton<AnimationUtil>.Instance.AnimateMove(RopeR.transform.position, _hidePositionRR, showTime, UpdateInfoRopeR)
			.Then(() => {
				_isSliding = false;
				_isPanelHidden = true;
			});
    }

    /// <summary>
    /// Three chained moves: to target over showTime, up to intenseUp over bounceTime, then back to
    /// target over bounceTime, which is 0.3 + 0.1 + 0.1 = 0.5 s with the defaults. An error
    /// anywhere in the chain is shown as a tip through ModalFactory.
    /// </summary>
    public IPromise PanelIn(GameObject go, Vector3 target, Vector3 intenseUp, Action<Vector3> update)
    {
        return Singleton<AnimationUtil>.Instance.AnimateMove(go.transform.position, target, showTime, update)
            .Then(() => {
                // The current position is read when this step starts, so the bounce begins where
                // the update callback left the object.
                return Singleton<AnimationUtil>.Instance.AnimateMove(go.transform.position, intenseUp, bounceTime, update);
            })
            .Then(() => {
                return Singleton<AnimationUtil>.Instance.AnimateMove(go.transform.position, target, bounceTime, update);
            })
            .Catch(err => {
                Singleton<ModalFactory>.Instance.ShowTip(err.ToString());
            });
    }

    /// <summary>
    /// These setters are passed to AnimationUtil, which calls them with each interpolated position.
    /// </summary>
    public void UpdateInfoPanel(Vector3 position)
    {
        infoPanel.transform.position = position;
    }

    public void UpdateInfoRopeL(Vector3 position)
    {
        RopeL.transform.position = position;
    }

    public void UpdateInfoRopeR(Vector3 position)
    {
        RopeR.transform.position = position;
    }
}
