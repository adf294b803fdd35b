/*
 * Runs a batch of tasks at the same time and keeps a second queue for tasks registered while a
 * batch is running. RegisterTask fills the current queue while waiting and the waiting queue while
 * executing. ExecuteTasks starts every current task through Promise.All. On success,
 * afterExecutionComplete swaps the queues, hides the modal, notifies listeners and returns to
 * WAITING, then runs again if ExecuteTasks was called during the batch. While tracking is on,
 * Update averages the tasks' progress each frame and pushes it to the loading modal. A failure
 * clears both queues.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DaltetoTaskExecuter : MonoBehaviour {
	public delegate void OnExecutionComplete();
	private enum ExecuterState {
		WAITING,
		EXECUTING
	};
	/// <summary>
	/// Readable names for the flag passed to trackProgress.
	/// </summary>
	private const bool START = true;
	private const bool STOP = false;

	private ExecuterState _currentState;
	/// <summary>
	/// Set when ExecuteTasks is called mid-run; afterExecutionComplete reads it to start another
	/// round with the swapped-in queue.
	/// </summary>
	private bool _continueExecuteAfterComplete;

	private List<DaltetoTask> _currentTaskQueue = new List<DaltetoTask>();
	/// <summary>
	/// Collects tasks registered during a run; after completion it becomes the current queue.
	/// </summary>
	private List<DaltetoTask> _waitingTaskQueue = new List<DaltetoTask>();

	// Public interfaces for setting Get() the initialized data
	private bool _showLoadingProgressModal = true;
	public bool showLoadingProgressModal { set { _showLoadingProgressModal = value; } }
	private string _loadingProgressDescription = string.Empty;
	public string loadingProgressDescription { set { _loadingProgressDescription = value; } }

	// Progress part
	private float _totalProgress;
	private bool _trackingProgess;
	private LoadingProgress _loadingProgress;

	// Action when execution is complete
	private event OnExecutionComplete onExecutionComplete;
	public void AddOnExecutionCompleteListener(OnExecutionComplete listener) {onExecutionComplete += listener;}
	public void RemoveOnExecutionCompleteListener(OnExecutionComplete listener) {onExecutionComplete -= listener;}

	public void RegisterTask(DaltetoTask task) {
		switch(_currentState) {
		case ExecuterState.WAITING:
			_currentTaskQueue.Add(task);
			break;
		case ExecuterState.EXECUTING:
			_waitingTaskQueue.Add(task);
			break;
		}
	}

	/// <summary>
	/// During a run this returns an already resolved promise that does not wait for any task. The
	/// modal opens only when there is something to run.
	/// </summary>
	public IPromise ExecuteTasks() {
		switch (_currentState) {
		case ExecuterState.WAITING:
			_continueExecuteAfterComplete = false;
			_currentState = ExecuterState.EXECUTING;
			if(_showLoadingProgressModal && _currentTaskQueue.Count > 0) {
				showLoadingProgress();
			}
			// onExecutionFailed rethrows, so the returned promise stays rejected for callers.
			return executeCurrentTasks().Catch((err) => {onExecutionFailed(err);});
		case ExecuterState.EXECUTING:
			_continueExecuteAfterComplete = true;
			return Promise.Resolved();
		default:
			return Promise.Resolved();
		}
	}

	private IPromise executeCurrentTasks() {
		// With nothing queued there is nothing to run or show: the executer is waiting again at once.
		if(_currentTaskQueue.Count == 0) {
			_currentState = ExecuterState.WAITING;
			return Promise.Resolved();
		}
		// Tasks run together and share one progress object, which stays null if the modal was
		// never shown.
		return Promise.All(_currentTaskQueue.Select(t => t.Execute(_loadingProgress)))
			.Then(() => {return afterExecutionComplete();});
	}

	/// <summary>
	/// The finished queue is emptied and reused as the new waiting queue. Example: current [A,B]
	/// and waiting [C] become current [C] and waiting [].
	/// </summary>
	private void clearAndSwapTaskQueue() {
		_currentTaskQueue.Clear ();

		var buffer = _currentTaskQueue;
		_currentTaskQueue = _waitingTaskQueue;
		_waitingTaskQueue = buffer;
	}

	/// <summary>
	/// Both queues are dropped on failure so the next run starts empty, and the loading modal
	/// closes; the rethrow keeps the promise rejected.
	/// </summary>
	private void onExecutionFailed(Exception err) {
		_currentTaskQueue.Clear();
		_waitingTaskQueue.Clear();
		_currentState = ExecuterState.WAITING;
		trackProgress (STOP);
		if(_showLoadingProgressModal) {
			Singleton<ModalFactory>.Instance.HideLoadingProgressModal();
		}

		Debug.LogError (err.Message);
		throw err;
	}

	private void emitOnExecutionComplete() {
		if(onExecutionComplete != null) {
			onExecutionComplete();
		}
	}

	/// <summary>
	/// The state returns to WAITING before the rerun because ExecuteTasks only starts a batch from
	/// WAITING. Listeners fire while the state is still EXECUTING.
	/// </summary>
	private IPromise afterExecutionComplete() {
		clearAndSwapTaskQueue();
		if(_showLoadingProgressModal) {
			hideLoadingProgress();
		}
		emitOnExecutionComplete();
		_currentState = ExecuterState.WAITING;
		if(_continueExecuteAfterComplete) {
			// The rerun's promise is not chained, so this run resolves without waiting for it.
			ExecuteTasks();
		}
		return Promise.Resolved();
	}

	/* Loading progress related methods */
	private void showLoadingProgress() {
		_loadingProgress = Singleton<ModalFactory>.Instance.ShowLoadingProgressModal();
		initLoadingProgress (DaltetoTask.MIN_PROGRESS, DaltetoTask.MAX_PROGRESS, _loadingProgressDescription); 
		trackProgress (START);
	}

	private void hideLoadingProgress() {
		updateTotalProgress (DaltetoTask.MAX_PROGRESS);
		trackProgress (STOP);
		// The modal stays at 100% for half a second before it closes, unless a new run has begun.
		Singleton<TimerUtil>.Instance.WaitFor (0.5f).Then(() => {
			if(_currentState == ExecuterState.WAITING) {
				Singleton<ModalFactory>.Instance.HideLoadingProgressModal();	
			}
		});
	}

	private void trackProgress(bool isStart) {
		_trackingProgess = isStart;
	}

	private void initLoadingProgress(float initProgress, float maxProgress, string description) {
		_totalProgress = initProgress;
		// Null when the modal was not shown, so only the stored number changes.
		if(_loadingProgress != null) {
			_loadingProgress.InitProgress (initProgress, maxProgress, description);
		}
	}

	private void updateTotalProgress(float progress) {
		_totalProgress = progress;
		if(_loadingProgress != null) {
			_loadingProgress.SetProgress (_totalProgress);
		}
	}

	/// <summary>
	/// An empty queue counts as finished; the guard also keeps the unseeded Aggregate from running
	/// on no elements. Example: tasks at 20, 50 and 80 give 150 / 3 = 50.
	/// </summary>
	private float getTotalProgress() {
		if(_currentTaskQueue.Count == 0) {
			return DaltetoTask.MAX_PROGRESS;
		}
		
		foreach (var task in _currentTaskQueue) {
			task.UpdateProgress();
		}

		// Calculate average progress of all tasks
		return _currentTaskQueue.Select(t => t.GetProgress()).Aggregate((p1, p2) => p1 + p2) / _currentTaskQueue.Count;
	}

	/* end of Loading progress related methods */

	void Update() {
		// Progress is polled once per frame, only between showLoadingProgress and
		// trackProgress(STOP).
		if(_trackingProgess) {
			updateTotalProgress(getTotalProgress());
		}
	}
}
