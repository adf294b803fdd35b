using System;
using System.Linq;
using System.Collections.Generic;
using RSG;

/// <summary>
/// 多個工作的集合，同一個時間點可以同時進行多個工作
/// </summary>
public abstract class DaltetoBatchTask : DaltetoTask {

    /// <summary>
    /// Replaced by the constructor argument, so an empty list is possible; it counts as finished.
    /// </summary>
    protected List<DaltetoTask> _tasks = new List<DaltetoTask>();

    protected DaltetoBatchTask(List<DaltetoTask> tasks){
        _tasks = tasks;
    }

    public override IPromise Execute(LoadingProgress progress){
        updateBatchProgress ();
        return executeTasks (progress).Then(() => {
            updateBatchProgress (true);
        });
    }

    public override void UpdateProgress(){
        updateBatchProgress ();
    }

    abstract protected IPromise executeTasks(LoadingProgress progress);

    protected IPromise executeTask(DaltetoTask task, LoadingProgress progress)
    {
        updateBatchProgress ();
        return task.Execute (progress).Then(() => {
            updateBatchProgress ();
        });
    }

    /// <summary>
    /// Progress is the average of the child values. For example, children at 100, 50 and 0 give 50.
    /// An empty list gives the full value.
    /// </summary>
    protected virtual void updateBatchProgress(bool isFinished = false){
        if (isFinished || _tasks.Count == 0) {
            SetProgress (MAX_PROGRESS);
        } else {
            foreach (DaltetoTask t in _tasks) {
                t.UpdateProgress ();	
            }
            SetProgress (_tasks.Select ((t) => t.GetProgress ()).Aggregate ((p1, p2) => p1 + p2) / _tasks.Count);
        }
    }
}
