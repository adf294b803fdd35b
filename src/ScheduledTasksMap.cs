/*
 * Factories for the map's periodic tasks: rankings every ten minutes, publisher data every fifteen
 * and the map every minute, each named by a constant. They only build ScheduledTask objects;
 * nothing runs until StartTask is called, and each delegate binds to the singleton instance
 * current at creation.
 */
using RSG;
using UnityEngine;

/// <summary>
/// 地圖上的排程工作清單
/// </summary>
public static class ScheduledTasksMap {

    public const string SCHEDULED_TASK_REFRESH_RANKINGS = "ScheduledTaskRefreshRankings";
    public const string SCHEDULED_TASK_REFRESH_PUBLISHERS = "ScheduledTaskRefreshPublishers";
    public const string SCHEDULED_TASK_REFRESH_MAP = "ScheduledTaskRefreshMap";

    public static ScheduledTask RefreshRankings()
    {
        return new ScheduledTask(
            Singleton<RankingDataManager>.Instance.RefreshRankings, ScheduledTask.TEN_MINUTES, SCHEDULED_TASK_REFRESH_RANKINGS);
    }

    public static ScheduledTask RefreshPublishers()
    {
        return new ScheduledTask(
            Singleton<PublisherDataManager>.Instance.RefreshPublisherData, ScheduledTask.FIFTEEN_MINUTES, SCHEDULED_TASK_REFRESH_PUBLISHERS);
    }

    public static ScheduledTask RefreshMap()
    {
        return new ScheduledTask(
            Singleton<MapManager>.Instance.RefreshMap, ScheduledTask.MINUTE, SCHEDULED_TASK_REFRESH_MAP);
    }
}
