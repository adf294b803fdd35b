/*
 * Builds a DaltetoTask whose delegate starts a fifteen-minute remote config refresh loop and
 * resolves at once, so the loading step finishes without waiting for any refresh.
 */
using UnityEngine;
using RSG;
using I2.Loc;

public static class TaskSchedule{

    /// <summary>
    /// 更新伺服器遠端的設定 (Introduce / MainMenu/ Ads)
    /// </summary>
    /// <returns>The remote server config.</returns>
    public static DaltetoTask RefreshRemoteServerConfig(){

        DaltetoTask.ExecuteTask task = () => {
            ScheduledTask scheduledTask = new ScheduledTask(Singleton<RemoteServerConfig>.Instance.RefreshServerConfig, ScheduledTask.FIFTEEN_MINUTES);
            scheduledTask.StartTask();
            return Promise.Resolved();
        };

        return new DaltetoTask (task, string.Empty);
    }
}
