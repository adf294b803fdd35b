/*
 * Lazily creates an executer on this GameObject that other code fills through initTaskExecuter.
 * Each scene load runs whatever is queued, and a failure shows a tip whose callback signs out.
 */
using UnityEngine;
using UnityEngine.Events;

public class SceneStarter : Singleton<SceneStarter> {
	private DaltetoTaskExecuter _daltetoTaskExecuter;

	/// <summary>
	/// Read only when the executer is first created; later changes do not reach it.
	/// </summary>
	public bool showLoadingProgressModal = true;

	public DaltetoTaskExecuter initTaskExecuter {
		get {
			if (_daltetoTaskExecuter == null) {
				_daltetoTaskExecuter = createInitTaskExecuter();
			}
			return _daltetoTaskExecuter;
		}
	}

	void OnLevelWasLoaded(int level) {
		initTaskExecuter.ExecuteTasks ().Catch ((err) => {
			onSceneStartFailed(err);
		});
	}

	private DaltetoTaskExecuter createInitTaskExecuter() {
		var ptExecuterBuilder = new DaltetoTaskExecuterBuilder(gameObject);
		return ptExecuterBuilder
			.SetShowLoadingProgressModal(showLoadingProgressModal)
			.Build();
	}

	private void onSceneStartFailed(System.Exception err) {
        Singleton<ModalFactory>.Instance.ShowTip(err.Message, delegate() {
            Singleton<AccountProviderManager>.Instance.SignOut();
        });
	}
}
