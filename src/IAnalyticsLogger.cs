/// <summary>
/// Analytics backend contract: an enable check, setup, then screen, event and timing logging.
/// </summary>
public interface IAnalyticsLogger
{
	bool IsEnabled();
	void Initialize();
    void LogScreen(string title);
    void LogEvent(string category, string action, string label, long value);
    void LogTiming(string category, long interval, string name, string label);
}
