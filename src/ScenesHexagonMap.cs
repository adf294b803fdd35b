/*
 * Screen controller for the hexagon map scene, starting on the main menu. It blocks input before
 * each switch and unblocks it 0.1 s after, rebuilds the answer-question and shop screens whenever
 * they are left, and stops scheduled map tasks on every switch, restarting them only when the map
 * screen is entered.
 */
using UnityEngine;
using RSG;

public class ScenesHexagonMap : MultiScreenScenes {

	public const string SCREEN_MAP = "HexagonMap";
	public const string SCREEN_ANSWER_QUESTION = "AnswerQuestion";
	public const string SCREEN_MAIN_MENU = "MainMenu";
	public const string SCREEN_CONTENT_CHOOSE = "ContentChoose";
	public const string SCREEN_SHOP = "Shop";
	public const string SCREEN_COURSE_LOBBY = "CourseLobby";

	private ScheduledTask taskRanking;
	private ScheduledTask taskPublisherData;

	public override void InitScreen(){
		this.sceneName = SCREEN_MAP;
        this.currentScreen = SCREEN_MAIN_MENU;
        this.previousScreen = SCREEN_MAIN_MENU;
	}

	protected override bool isNeedToReload(string screenName){
        return screenName == SCREEN_ANSWER_QUESTION
            || screenName == SCREEN_SHOP;
	}

    protected override void beforeSwitchScreen()
    {
        Singleton<InputManager>.Instance.IsBypassAllEvent(true);
    }

    protected override void switchToScreen(string screenName){
        Singleton<MapSceneManager>.Instance.StopScheduledTasks();
		switch(screenName){
			case SCREEN_MAP:
				toMap ();
				break;
			case SCREEN_MAIN_MENU:
				Singleton<AudioController>.Instance.PlayMainMenuBgMusic();
				break;
		}
	}

    protected override void afterSwitchScreen()
    {
        Singleton<TimerUtil>.Instance.WaitFor(0.1f).Then(() => {
            Singleton<InputManager>.Instance.IsBypassAllEvent(false);
        });
    }

	private void toMap(){

        // Outside the map scene it goes back through ScenesController instead and skips the music,
        // the map refresh and restarting tasks.
        if (ScenesController.CurrentScene != ScenesHexagonMap.SCREEN_MAP) {
            ScenesController.Back();
            return;
        }

        Singleton<AudioController>.Instance.PlayMapBgMusic();
        Singleton<MapManager>.Instance.RefreshMap();

        Singleton<MapSceneManager>.Instance.StartScheduledTasks();
	}
}
