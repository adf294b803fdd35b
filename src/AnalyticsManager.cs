/*
 * Sends one analytics log to each assigned logger in turn (Google, Unity, then Mixpanel), skipping
 * any left unset, by calling the log's own Log method with that logger.
 */
using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager> {
	public GoogleAnalyticsLogger googleAnalyticsLogger;
	public UnityAnalyticsLogger unityAnalyticsLogger;
	public MixpanelAnalyticsLogger mixpanelAnalyticsLogger;

	public void Log(IAnalyticsLog analyticsLog) {
		if (googleAnalyticsLogger != null) {
			analyticsLog.Log(googleAnalyticsLogger);
		}
		if (unityAnalyticsLogger != null) {
			analyticsLog.Log(unityAnalyticsLogger);
		}
		if (mixpanelAnalyticsLogger != null) {
			analyticsLog.Log(mixpanelAnalyticsLogger);
		}
	}
}
