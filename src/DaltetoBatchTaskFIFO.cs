/*
 * Runs the batch's tasks one after another: each task is wrapped in a function, so
 * Promise.Sequence creates and starts it only after the previous task's promise resolves, keeping
 * list order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RSG;

/// <summary>
/// 按照佇列的排序，一個個工作往下執行
/// </summary>
public class DaltetoBatchTaskFIFO : DaltetoBatchTask {
	
    public DaltetoBatchTaskFIFO(List<DaltetoTask> orderedFIFOTasks)
        : base (orderedFIFOTasks)
    {
    }

    protected override IPromise executeTasks(LoadingProgress progress){
        return Promise.Sequence(_tasks.Select ((t) => getTaskPromiseFunc (t, progress)));
    }

    private Func<IPromise> getTaskPromiseFunc (DaltetoTask task, LoadingProgress progress){
        return () => executeTask (task, progress);
    }
}        
