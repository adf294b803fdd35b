using UnityEngine;

/// <summary>
/// Google Analytics v2 連線
/// </summary>
public class GoogleAnalyticsLogger : IAnalyticsLogger
{
    /// <summary>
    /// Property id 依環境帶入，在 Constant.cs 中
    /// </summary>
    private readonly string eventTrackingID = APIAnalytics.GetEventTrackingID();
    /// <summary>
    /// Like eventTrackingID above, this is read once when the logger is constructed; later
    /// environment changes do not reach it.
    /// </summary>
    private readonly string timingTrackingID = APIAnalytics.GetTimingTrackingID();

    /// <summary>
    /// Initialize
    /// uMyGoogleAnalyticsV2 在 Awake 中會做 Initialization (UMyGoogleAnalyticsV2.cs)
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// LogScreen
    /// </summary>
    /// <param name="title">Google Analytics v2 後台收到的 ScreenView page title</param>
    public void LogScreen (string title)
    {
    }

    /// <summary>
    /// LogEvent
    /// </summary>
    /// <param name="category">Google Analytics v2 後台收到的 eventCategory</param>
    /// <param name="action">Google Analytics v2 後台收到的 eventAction</param>
    /// <param name="label">Google Analytics v2 後台收到的 eventLabel</param>
    /// <param name="value">Google Analytics v2 後台收到的 eventValue</param>
    public void LogEvent(string category, string action, string label, long value)
    {
    }

    /// <summary>
    /// LogTiming
    /// </summary>
    /// <param name="category">Google Analytics v2 後台收到的 timingCategory</param>
    /// <param name="interval">Google Analytics v2 後台收到的 timingInterval</param>
    /// <param name="name">Google Analytics v2 後台收到的 timingName</param>
    /// <param name="label">Google Analytics v2 後台收到的 timingLabel</param>
	public void LogTiming (string category, long interval, string name, string label)
	{
    }

    /// <summary>
    /// Always reports this logger as disabled.
    /// </summary>
    public bool IsEnabled()
    {
        return false;
    }
}
