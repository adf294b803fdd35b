/*
 * Factories that wrap manager refresh and init methods as DaltetoTask loading steps with random
 * initial progress, each with a localized description shown as loading text when the step
 * finishes. They only build tasks; callers run them, for example inside a FIFO or unordered batch.
 */
using RSG;
using I2.Loc;

/// <summary>
/// 可能用於讀取地圖或大地圖時的工作清單
/// </summary>
public static class TasksMap {

    public static DaltetoTask RefreshTerrain()
    {
        // ScriptLocalization.Get runs when the factory is called, so the text uses the language
        // current at that moment.
        return new DaltetoTask(
            Terrain.Refresh, ScriptLocalization.Get("DaltetoTask/Map/RefreshTerrain"));
    }

    public static DaltetoTask RefreshMapSetting()
    {
        return new DaltetoTask(
            MapUtils.RefreshMapSetting, ScriptLocalization.Get("DaltetoTask/Map/RefreshMapSetting"));
    }

    public static DaltetoTask RefreshMonster()
    {
        return new DaltetoTask(
            Singleton<PropsManager>.Instance.RefreshMonsters, ScriptLocalization.Get("DaltetoTask/Map/RefreshMonster"));
    }

    public static DaltetoTask RefreshRanking()
    {
        return new DaltetoTask(
            Singleton<RankingDataManager>.Instance.RefreshRankings, ScriptLocalization.Get("DaltetoTask/Map/RefreshRanking"));
    }

    public static DaltetoTask RefreshMessage()
    {
        // RefreshMessage and RefreshMap share the same ForceRefresh description key.
        return new DaltetoTask(
            Singleton<MessageCenter>.Instance.RefreshAllMessages, ScriptLocalization.Get("DaltetoTask/Schedule/ForceRefresh"));
    }

    public static DaltetoTask RefreshPublisherData()
    {
        return new DaltetoTask(
            Singleton<PublisherDataManager>.Instance.ForceRefreshAll, ScriptLocalization.Get("DaltetoTask/Schedule/PublisherData"));
    }

    public static DaltetoTask RefreshShopItems()
    {
        // No description is passed, so when this step finishes it sets the loading text to an
        // empty string.
        return new DaltetoTask(
            Singleton<PropsManager>.Instance.RefreshShopItems);
    }

    public static DaltetoTask RefreshMission()
    {
        return new DaltetoTask(
            Singleton<MissionCenter>.Instance.RefreshMissionList);
    }

    public static DaltetoTask RefreshMap()
    {
        return new DaltetoTask(
            Singleton<MapManager>.Instance.RefreshMap, ScriptLocalization.Get("DaltetoTask/Schedule/ForceRefresh"));
    }

    public static DaltetoTask InitMap()
    {
        return new DaltetoTask(
            Singleton<MapManager>.Instance.InitMap, ScriptLocalization.Get("DaltetoTask/Map/InitMap"));
    }

    public static DaltetoTask RefreshCourses()
    {
        return new DaltetoTask(
            Singleton<CourseManager>.Instance.UpdateCoursesFromServer, ScriptLocalization.Get("DaltetoTask/Map/RefreshCourseList"));
    }
}
