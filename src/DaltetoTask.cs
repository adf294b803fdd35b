/*
 * A unit of loading work that wraps a promise-returning delegate and tracks a progress value up to
 * MAX_PROGRESS (100), which batch tasks read to compute their averages. Execute first jumps
 * progress to a random point, runs the delegate, waits one short timer tick when a LoadingProgress
 * is given, sets the loading text and finishes at 100.
 */
using System;
using RSG;
using UnityEngine;

public class DaltetoTask {

    public const float MIN_PROGRESS = 0;
    public const float MAX_PROGRESS = 100;
    public const float RND_PROGRESS = -1;

    public const float PROGRESS_WAIT_TIME = 0.01f;

    public delegate IPromise ExecuteTask();

    protected float _progress;
    protected string _taskDescription = string.Empty;

    private ExecuteTask _executeTask;
    private bool _isRandomProgress = true;

    public DaltetoTask(){}

    public DaltetoTask(ExecuteTask executeTask, string taskDescription = "", bool isRandomProgress = true){
        _executeTask = executeTask;
        _taskDescription = taskDescription;
        _isRandomProgress = isRandomProgress;
    }

    public float GetProgress(){
        return _progress;
    }

    public void SetProgress(float progress = RND_PROGRESS){
        // RND_PROGRESS (-1) picks a random value between the current progress and 100, so random
        // calls never move progress backward; e.g. from 40 it lands between 40 and 100.
        if (progress == RND_PROGRESS) {
            _progress = UnityEngine.Random.Range(_progress, MAX_PROGRESS);
        } else {
            _progress = progress;
        }
    }

    public virtual void UpdateProgress(){
    }

    public string GetTaskDescription(){
        return _taskDescription;
    }

    public void SetTaskDescription(string taskDescription){
        _taskDescription = taskDescription;
    }

    public virtual IPromise Execute(LoadingProgress loadingProgress){
        
        // A task without a delegate completes immediately at full progress.
        if (_executeTask == null) {
            SetProgress (MAX_PROGRESS);
            return Promise.Resolved ();
        }

        if (_isRandomProgress) {
            SetProgress ();
        }

        return _executeTask ().Then (()=> waitForProgressUpdate(loadingProgress == null)).Then (()=>{
            if (loadingProgress != null) {
                loadingProgress.SetLoadingText (_taskDescription);
            }
            SetProgress (MAX_PROGRESS);
        });
    }

    private IPromise waitForProgressUpdate(bool skip){
        if (skip) {
            return Promise.Resolved();
        } else {
            return Singleton<TimerUtil>.Instance.WaitFor (PROGRESS_WAIT_TIME);
        }
    }
}
