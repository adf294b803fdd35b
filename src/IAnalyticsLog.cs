/// <summary>
/// One loggable analytics item that writes itself to a given logger.
/// </summary>
public interface IAnalyticsLog {
    void Log(IAnalyticsLogger analyticsLogger);
}
