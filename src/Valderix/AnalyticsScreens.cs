/*
 * Wraps a screen name in an AnalyticsScreen for later logging.
 */
namespace Valderix {
	public static class AnalyticsScreens 
	{
	    public static IAnalyticsLog EnterScreen(string screenName)
		{
			return new AnalyticsScreen(screenName);
		}
	}
}
