/*
 * The main menu screen wires its buttons to analytics and navigation and opens the swipe tutorial
 * on first login. It shows the course lobby button only in the "Global" build, when the current Gc
 * is not in the integrated course. The content, map, shop and setting buttons go through
 * ButtonClicked, which drops clicks while canClick is false, plays the block animation, and runs
 * an action. That action waits 0.7 seconds before acting and then reopens canClick. Practice only
 * logs, and the course lobby and tutorial buttons skip the gate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

    public Button btnPractice;
    public Button btnContent;
    public Button btnMap;
    public Button btnSetting;
    public Button btnShop;
    public Button btnTutorial;
    public Button btnToMainMenu;
    public Button btnCourseLobby;
    public SettingPanel setting;
    public GameObject tutorialPage;

    public SwipePage swipePage;

    public Image imgIndicator;
    public List<Sprite> pageIndicators;


    void Start()
    {
        swipePage.Initialize();
        if(PreferenceManager.IsFirstLogin)
        {
            tutorialPage.SetActive(true);
        }

        swipePage.SetOnSwipeDone(() =>{
            int currentPage = swipePage.GetCurrentPageIndex();
            // The page index selects a sprite in pageIndicators, which therefore needs one entry
            // per page.
            imgIndicator.sprite = pageIndicators[currentPage];
        });

        btnPractice.onClick.AddListener(() =>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickPractice());
        });

        btnContent.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickChooseContent());
            ButtonClicked("ContentChoose", switchScreen, btnContent.transform);

        });

        btnMap.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickMap());
            // The map button animates its parent transform rather than itself.
            ButtonClicked("HexagonMap", switchScreen, btnMap.transform.parent.transform);

        });

        btnShop.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickShop());
            ButtonClicked("Shop", switchScreen, btnShop.transform);
        });

        btnSetting.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickSettings());
            // Passes null because ShowSettingPanel does not use its parameter.
            ButtonClicked(null, ShowSettingPanel, btnSetting.transform);
        });

        btnTutorial.onClick.AddListener(()=>{
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickTutorial());
            swipePage.SetToPage(0);
            imgIndicator.sprite = pageIndicators[0];
            tutorialPage.SetActive(true);
        });

        btnToMainMenu.onClick.AddListener(()=>{
            tutorialPage.SetActive(false);
            // Closing the tutorial clears the first-login flag, so Start no longer opens it
            // automatically.
            PreferenceManager.IsFirstLogin = false;
        });

        btnCourseLobby.onClick.AddListener(() => {
            // Calls switchScreen directly with no gate check, though it still waits and then sets
            // canClick to true.
            switchScreen("CourseLobby");
            Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.MainMenuEvents.ClickCourseLobby());
        });

        adjustCourseLobbyButton();
        // Background music starts only when the current screen name is "MainMenu".
        if(ScenesController.currentScreenName == "MainMenu")
        {
            Singleton<AudioController>.Instance.PlayMainMenuBgMusic();
        }
    }

    private void adjustCourseLobbyButton() {

        // The button stays hidden for other countries and whenever the server update does not
        // resolve.
        btnCourseLobby.gameObject.SetActive (false);

        if (Singleton<BuildConfig>.Instance.Country == "Global") {
            Singleton<CourseManager>.Instance.UpdateCoursesFromServer ().Then (() => {
                if (!Singleton<UserManager>.Instance.CurrentGc ().IsInIntegratedCourse ()) {
                    btnCourseLobby.gameObject.SetActive (true);
                }
            });
        }
    }

    private void switchScreen(string toScreenName)
    {
        // Switches away from "MainMenu" after 0.7 seconds and reopens the gate that ButtonClicked
        // closed.
        Singleton<TimerUtil>.Instance.WaitFor(0.7f).Then(()=>{
            Singleton<ScenesController>.Instance.SwitchScreen("MainMenu", toScreenName);
            canClick = true;
        });
    }

    public delegate void DelStringVoid(string parameter);
    public bool canClick = true;
    /// <summary>
    /// Needs an Animator on the transform with a playable "MenuBlockTransform" state.
    /// </summary>
    private void ClickedAnimation(Transform go)
    {
        go.GetComponent<Animator>().Play("MenuBlockTransform");
    }

    /// <summary>
    /// Follows the same wait-then-reopen pattern as switchScreen, but shows a tip.
    /// </summary>
    private void ShowMainTip(string message)
    {
        Singleton<TimerUtil>.Instance.WaitFor(0.7f).Then(()=>{
            Singleton<ModalFactory>.Instance.ShowTip(message);
            canClick = true;
        });
    }

    private void ShowSettingPanel(string parameter = null)
    {
        Singleton<TimerUtil>.Instance.WaitFor(0.7f).Then(()=>{
            setting.ShowSettingPanel();
            canClick = true;
        });
    }

    /// <summary>
    /// The first click sets canClick to false, and further clicks return early until the chosen
    /// action's timer sets it back to true.
    /// </summary>
    private void ButtonClicked(string parameter, DelStringVoid function, Transform transform)
    {
        if (!canClick)
        {
            return;
        }
        else
        {
            canClick = false;
        }
        ClickedAnimation(transform);
        DelDoStringVoid(parameter, function);
    }

    private void DelDoStringVoid(string parameter, DelStringVoid function)
    {
        function(parameter);
    }
}
