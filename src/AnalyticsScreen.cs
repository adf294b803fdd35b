/// <summary>
/// Carries a screen title and passes it to LogScreen when the logger is enabled.
/// </summary>
public class AnalyticsScreen : IAnalyticsLog
{
	public string title { get; private set; }

	public AnalyticsScreen(string title) {
		this.title = title;
	}

	public void Log(IAnalyticsLogger analyticsLogger) {
		if (analyticsLogger.IsEnabled()) {
			analyticsLogger.LogScreen(title);
		}
	}
}
