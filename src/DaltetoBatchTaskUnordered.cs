/*
 * Starts every task in the batch at once and returns a Promise.All promise that resolves after all
 * of them have resolved.
 */
using System.Linq;
using System.Collections.Generic;
using RSG;

/// <summary>
/// 同時執行多個工作。
/// 等所有工作全部完成，才表示整個工作組執行完畢
/// </summary>
public class DaltetoBatchTaskUnordered : DaltetoBatchTask {

    public DaltetoBatchTaskUnordered(List<DaltetoTask> unorderedTasks)
        : base(unorderedTasks)
    {
    }

    protected override IPromise executeTasks(LoadingProgress progress){
        return Promise.All(_tasks.Select ((t) => executeTask (t, progress)));
    }
}
