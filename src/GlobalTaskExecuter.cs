/*
 * Gives its object one shared executer, created in Awake. RunTasks registers a single task with
 * per-call modal settings and starts execution. On failure it shows a tip whose callback signs the
 * account out.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.Events;

public class GlobalTaskExecuter : Singleton<GlobalTaskExecuter> {
	private DaltetoTaskExecuter _daltetoTaskExecuter;
	private bool _showLoadingProgressModal;

	public GlobalTaskExecuter() : base() {
	}

	void Awake() {
		_daltetoTaskExecuter = createInitTaskExecuter (_showLoadingProgressModal);
	}

	/// <summary>
	/// Modal settings are overwritten on every call and apply to the next batch. If a batch is
	/// already running, the task is queued and a resolved promise comes back at once.
	/// </summary>
	public IPromise RunTasks(DaltetoTask taks, bool showLoadingProgressModal = false, string loadingProgressDescription = "") {
		setupLoadingProgressModal (showLoadingProgressModal, loadingProgressDescription);
		_daltetoTaskExecuter.RegisterTask (taks);
		return _daltetoTaskExecuter.ExecuteTasks ().Catch((err) => {
			onExecuteTasksFailed(err);
		});
	}

	private DaltetoTaskExecuter createInitTaskExecuter(bool showLoadingProgressModal) {
		var executerBuilder = new DaltetoTaskExecuterBuilder(gameObject);
		return executerBuilder
			.SetShowLoadingProgressModal(showLoadingProgressModal)
			.Build();
	}

	private void setupLoadingProgressModal(bool showLoadingProgressModal, string loadingProgressDescription) {
		// Guards calls made before Awake has created the executer.
		if(_daltetoTaskExecuter == null) {
			return;
		}
		_daltetoTaskExecuter.showLoadingProgressModal = showLoadingProgressModal;
		_daltetoTaskExecuter.loadingProgressDescription = loadingProgressDescription;
	}

	private void onExecuteTasksFailed(Exception err) {
        Singleton<ModalFactory>.Instance.ShowTip(err.Message, delegate() {
            Singleton<AccountProviderManager>.Instance.SignOut();
        });
	}
}
