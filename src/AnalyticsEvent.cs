/// <summary>
/// Holds a category, action, optional label and a numeric value that defaults to -1 when omitted;
/// Log forwards all four to the logger, but only if the logger reports itself enabled.
/// </summary>
public class AnalyticsEvent : IAnalyticsLog
{
	private const long DEFAULT_VALUE = -1;

	public string category { get; private set; }
	public string action { get; private set; }
	public string label { get; private set; }
	public long value { get; private set; }

	public AnalyticsEvent(string category, string action, string label = null, long value = DEFAULT_VALUE)
	{
		this.category = category;
		this.action = action;
		this.label = label;
		this.value = value;
	}

	public void Log(IAnalyticsLogger analyticsLogger)
	{
		if (analyticsLogger.IsEnabled())
		{
			analyticsLogger.LogEvent(category, action, label, value);
		}
	}
}
