/*
 * Runs the slide-down user-profile panel. It shows the current game character's stats, avatar and
 * ranks, and the classes the character has joined. Each slide-in fills the profile from
 * UserManager and RankingDataManager, then fetches the joined groups. ParseResult turns them into
 * Group objects, shows the last one as the current class and passes the list to ClassesPanel.
 * JoinClassPanel calls GetClassesFromServer again after a join succeeds.
 */
using UnityEngine;
using RSG;
using SimpleJSON;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;
public class UserInfoPanel : SlideDownPanel {
    public Button btnJoinClass;
    public Button btnShowClasses;
    public Text txtClassName;
    public Text txtLeaderName;
    public Text txtGCID;
    public Text txtMonmey;
    public Text txtSolved;
    public Text txtLands;
    public Text txtSolvedRank;
    public Text txtLandsRank;
    public Text txtLevel;
    public Image imgCharacter;
    public UnityEngine.UI.Extensions.UIPolygon uiPolygon;
    public ScrollRect panel;
    public JoinClassPanel joinClassPanel;

    public ClassesPanel classesPanel;


    /// <summary>
    /// This list is filled again by every ParseResult, and ClassesPanel is given this same list.
    /// </summary>
    public List<Group> listGroup = new List<Group>();

    /// <summary>
    /// These are the vertex indices in uiPolygon, one for each of the six stats.
    /// </summary>
    private const int ATTACK_KEY = 0;
    private const int HONOR_KEY = 1;
    private const int WEALTH_KEY = 2;
    private const int RECOVERY_KEY = 3;
    private const int LIFE_KEY = 4;
    private const int ENERGY_KEY = 5;

    private const string AVATAR_PATH = "Images/Users/Characters/avatar_";

    private void Start() {
        addListeners();
        // The classes panel is set up before the base init runs.
        classesPanel.Init();
        base.init();
    }


    private void addListeners() {
        if (btnJoinClass != null) {
            btnJoinClass.onClick.AddListener(() => {
                joinClassPanel.ShowPanel();
            });
        }
        if (btnShowClasses != null) {
            btnShowClasses.onClick.AddListener(() => {
                classesPanel.TogglePanel();
            });
        }
    }

    /// <summary>
    /// The loading modal opened here is hidden by GetClassesFromServer once the class list arrives,
    /// or here with the error when the request fails.
    /// </summary>
    protected override void beforePanelSlidedIn() {
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
        refreshGcProfile();
        // Only the classes request is asynchronous. The profile fields above are filled right
        // away.
        GetClassesFromServer().Catch(err => {
            Singleton<ModalFactory>.Instance.HideLoadingModal();
            Singleton<ModalFactory>.Instance.ShowMessage(err.Message);
        });
        panel.MoveToTop();
    }

    private void refreshGcProfile() {
        Gamecharacter gc = Singleton<UserManager>.Instance.CurrentUser().Gc();
        txtGCID.text = gc.id.ToString();
        txtMonmey.text = gc.money.ToString();
        txtSolved.text = gc.problem_solving.ToString();
        txtLands.text = gc.hexagon_occupation.ToString();
        txtLevel.text = gc.level.ToString();
        // The avatar sprite is loaded from Resources by joining the path prefix and the character
        // id. For example, id 3 loads "Images/Users/Characters/avatar_3".
        imgCharacter.sprite = Resources.Load<Sprite>(AVATAR_PATH + gc.character_id);
        txtLandsRank.text = Singleton<RankingDataManager>.Instance.GetCurrenctGCRank(RankingDataManager.RANK_TYPE.TERRITORY).ToString();
        txtSolvedRank.text = Singleton<RankingDataManager>.Instance.GetCurrenctGCRank(RankingDataManager.RANK_TYPE.ANSWER).ToString();

    }


    public IPromise GetClassesFromServer() {
        var request = APIGameCharacter.GetJoinedGroups();
        // Callers that did not open a loading modal, such as JoinClassPanel's refresh, also reach
        // the HideLoadingModal call below.
        return Singleton<RequestManager>.Instance.DoQuery(request).Then(response => {
            ParseResult(response.DataJSONObject());
            Singleton<ModalFactory>.Instance.HideLoadingModal();
            return Promise.Resolved();
        });
    }

    public void ParseResult(JSONNode result) {
        var groups = result.AsArray;
        listGroup.Clear();
        foreach (JSONNode node in groups) {
            var group = new Group();
            group.name = (string)node["name"];
            // Only the first entry of each group's leaders_name array is kept.
            group.leadersName = node["leaders_name"].AsArray[0].Value;
            listGroup.Add(group);
        }

        // The last group in the server's array is shown as the current class. With no groups, both
        // labels are set to empty.
        var currentGroup = listGroup.LastOrDefault();
        txtClassName.text = currentGroup != null ? currentGroup.name : string.Empty;
        txtLeaderName.text = currentGroup != null ? currentGroup.leadersName : string.Empty;
        classesPanel.SetClasses(listGroup);

    }

    private void setPolygonValue() {
        // Sets all six vertex distances to 1, which gives a shape with every stat equal.
        uiPolygon.VerticesDistances[ATTACK_KEY] = 1;
        uiPolygon.VerticesDistances[HONOR_KEY] = 1;
        uiPolygon.VerticesDistances[WEALTH_KEY] = 1;
        uiPolygon.VerticesDistances[RECOVERY_KEY] = 1;
        uiPolygon.VerticesDistances[LIFE_KEY] = 1;
        uiPolygon.VerticesDistances[ENERGY_KEY] = 1;
    }
}
