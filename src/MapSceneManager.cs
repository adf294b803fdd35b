/*
 * Drives loading, cleaning and reloading of the map scene through one state value. InitScene
 * builds one FIFO task (parallel data refreshes, then shop locale, map init and refresh, then
 * starting scheduled tasks) and runs it through GlobalTaskExecuter, ending READY or NOT_READY.
 * ReloadScene cleans up, signs in again and checks the character, then reloads the active scene or
 * opens character select. A scene load calls InitScene with the reload flag through
 * OnLevelWasLoaded.
 */
using RSG;
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapSceneManager : Singleton<MapSceneManager> {
	private enum MapSceneState {
		NOT_READY,
		LOADING,
		RELOADING,
		READY
	}

	/// <summary>
	/// Static, so every instance shares one state.
	/// </summary>
	private static MapSceneState mapSceneState;
	private ScheduledTaskManager _scheduledTaskManager = new ScheduledTaskManager();

	public ScheduledTaskManager scheduledTaskManager {
		get {
			return _scheduledTaskManager;
		}
	}

	void OnLevelWasLoaded(int level) {
		// After a reload the state is still RELOADING, which selects the localized change-course
		// description.
		InitScene (mapSceneState == MapSceneState.RELOADING);
	}

	public IPromise InitScene(bool isReload = false) {
		// Blocks overlapping loads; the caller gets a resolved promise not tied to the running
		// load.
		if (mapSceneState == MapSceneState.LOADING) {
			return Promise.Resolved ();
		}
		mapSceneState = MapSceneState.LOADING;

		string loadingProgressDesctiption = isReload ? ScriptLocalization.Get("DaltetoTask/Loading/ChangeCourse") : string.Empty;

		return Singleton<GlobalTaskExecuter>.Instance.RunTasks(getInitMapSceneTasks(), true, loadingProgressDesctiption).Then(() => {
			mapSceneState = MapSceneState.READY;
		}).Catch((Exception err) => {
			mapSceneState = MapSceneState.NOT_READY;
			throw err;
		});
	}

	public IPromise CleanScene() {
		if (mapSceneState == MapSceneState.NOT_READY) {
			return Promise.Resolved ();
		}
		// RELOADING is kept so that the next OnLevelWasLoaded passes isReload true.
		if (mapSceneState != MapSceneState.RELOADING) mapSceneState = MapSceneState.NOT_READY;

		_scheduledTaskManager.KillAllScheduledTasks ();
		Singleton<MapManager>.Instance.DestroyMap ();
		Singleton<HexagonInfoPanel>.Instance.HideHexagonInfoPanel ();
		Singleton<WebViewManager>.Instance.HideWebView ();
        Singleton<AccountProviderManager>.Instance.Reset();
		return Promise.Resolved();
	}

	public IPromise ReloadScene() {
		// A reload is refused while loading or already reloading.
		if (mapSceneState == MapSceneState.LOADING || mapSceneState == MapSceneState.RELOADING) {
			return Promise.Resolved ();
		}
		mapSceneState = MapSceneState.RELOADING;

		return CleanScene ().Then(() => {
            return Singleton<AccountProviderManager>.Instance.AutoSignIn();
		}).Then(() => {
			return Singleton<CharacterManager>.Instance.CharacterCheck();
		}).Then((string sceneName) => {
			return sceneCheck(sceneName);
		});
	}

	public void StartScheduledTasks() {
		_scheduledTaskManager.StartAllScheduledTasks ();
	}

	public void StopScheduledTasks() {
		_scheduledTaskManager.StopAllScheduledTasks ();
	}

	private DaltetoTask getInitMapSceneTasks() {
		var tasks = new List<DaltetoTask> ();
		tasks.Add(TasksMap.RefreshTerrain ());
		tasks.Add(TasksMap.RefreshMonster());
		tasks.Add(TasksMap.RefreshMapSetting ());
		tasks.Add(TasksMap.RefreshRanking ());
		tasks.Add(TasksMap.RefreshMessage ());
		tasks.Add(TasksMap.RefreshPublisherData());
		tasks.Add(TasksMap.RefreshMission());
		tasks.Add(TasksMap.RefreshShopItems ());
		tasks.Add(TasksMap.RefreshCourses ());

		// The nine refreshes are grouped as one step, and the outer FIFO list runs its five steps
		// in order.
		var taskUnordered = new DaltetoBatchTaskUnordered (tasks);

		tasks = new List<DaltetoTask> ();
		tasks.Add(taskUnordered);
		tasks.Add(new DaltetoTask(() => { Singleton<PropsManager>.Instance.UpdateShopItemLocale(); return Promise.Resolved(); }));
		tasks.Add(TasksMap.InitMap ());
		tasks.Add(TasksMap.RefreshMap ());
		// The three scheduled tasks are registered here, while the list is built; only starting
		// them waits for this step.
		tasks.Add(startScheduledTasks());

		var taskFIFO = new DaltetoBatchTaskFIFO (tasks);

		return taskFIFO;
	}

	private void registerScheduledTasks() {
		_scheduledTaskManager.RegisterScheduledTask (ScheduledTasksMap.RefreshRankings ());
		_scheduledTaskManager.RegisterScheduledTask (ScheduledTasksMap.RefreshPublishers ());
		_scheduledTaskManager.RegisterScheduledTask (ScheduledTasksMap.RefreshMap ());
	}

	private DaltetoTask startScheduledTasks() {
		registerScheduledTasks ();
		return _scheduledTaskManager.StartAllAsDaltetoTask ();
	}

	private IPromise sceneCheck(string sceneName) {
		if (sceneName == "HexagonMap") {
			// Reloading the active scene fires OnLevelWasLoaded, which calls InitScene again.
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);		// Reload current scene to reinit
		} else {
			ScenesController.ToScenes ("CharacterSelect", null);
		}
		return Promise.Resolved ();
	} 
}
