/*
 * Switches between named screens in one scene by toggling the sceneObject of each screen's
 * SceneObject component. SwitchScreen records both names, runs beforeSwitchScreen, swaps
 * visibility, rebuilds the screen being left from its prefab when the subclass asks, then calls
 * switchToScreen and afterSwitchScreen and logs the entry.
 */
using UnityEngine;
using I2.Loc;
using Valderix;

public abstract class MultiScreenScenes {

    public string sceneName = string.Empty;
    public string currentScreen = string.Empty;
    public string previousScreen = string.Empty;

    public abstract void InitScreen();

    protected virtual void beforeSwitchScreen(){

    }

    protected virtual void afterSwitchScreen(){

    }

    public void BackToScreen(){
        // SwitchScreen overwrites previousScreen, so calling this twice in a row toggles between
        // the same two screens.
        SwitchScreen (currentScreen, previousScreen);
    }

    public void SwitchScreen(string fromScreenName, string toScreenName){
        previousScreen = fromScreenName;
        currentScreen = toScreenName;
        beforeSwitchScreen ();
        GameObject.Find (fromScreenName).GetComponent<SceneObject> ().sceneObject.SetActive (false);
        GameObject.Find (toScreenName).GetComponent<SceneObject> ().sceneObject.SetActive (true);

        if (isNeedToReload (fromScreenName)) {
            reloadScreen (fromScreenName);
        }
        switchToScreen (toScreenName);
        afterSwitchScreen();
        Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsScreens.EnterScreen(toScreenName));
    }

    public void reloadScreen(string screenName){
        GameObject.Destroy (GameObject.Find (screenName));
        // The new object keeps the same name so later GameObject.Find calls locate it, and the
        // zeroed offsets stretch it to fill its parent.
        GameObject screenObject = GameObject.Instantiate (Resources.Load("Prefabs/Scenes/" + screenName)) as GameObject;
        screenObject.name = screenName;
        screenObject.transform.parent = GameObject.Find ("Scenes").transform;
        screenObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        screenObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
    }

    protected abstract bool isNeedToReload(string screenName);
    protected abstract void switchToScreen(string screenName);
}
