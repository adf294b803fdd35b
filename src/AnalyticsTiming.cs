/// <summary>
/// Carries a category, a time interval and an optional name and label; Log hands them to the
/// logger's LogTiming, but only if the logger reports itself enabled.
/// </summary>
public class AnalyticsTiming : IAnalyticsLog
{
	public string category { get; private set; }

	public long interval { get; private set; }

	public string name { get; private set; }

	public string label { get; private set; }

	public AnalyticsTiming(string category, long interval, string name = null, string label = null)
	{
		this.category = category;
		this.interval = interval;
		this.label = label;
		this.name = name;
	}

	public void Log(IAnalyticsLogger analyticsLogger)
	{
		if (analyticsLogger.IsEnabled())
		{
			analyticsLogger.LogTiming(category, interval, name, label);
		}
	}
}
