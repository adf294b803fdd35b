using UnityEngine;
using System.Runtime.InteropServices;

#if UNITY_IOS && !UNITY_EDITOR
public static class GoogleAnalyticsIOSPlugin {

    [DllImport("__Internal")]
    public static extern void LogScreen(int placement, string title);

    [DllImport ("__Internal")]
    public static extern void LogEvent(int placement, string category, string action, int value);

    [DllImport ("__Internal")]
    public static extern void LogTiming(int placement, string category, long interval, string name, string label);

    [DllImport ("__Internal")]
    public static extern void SessionControl_Start(int placement);

    [DllImport ("__Internal")]
    public static extern void SessionControl_End(int placement);
}

#elif UNITY_IOS && UNITY_EDITOR
// There is no plugin, so need Mock Class for Unity editor.

public static class GoogleAnalyticsIOSPlugin 
{
	public static void LogScreen(int placement, string title) 
	{
	}

	public static void LogEvent(int placement, string category, string action, int value) 
	{
	}

    public static void LogTiming(int placement, string category, long interval, string name, string label) 
	{
	}

	public static void SessionControl_Start(int placement) 
	{
	}

	public static void SessionControl_End(int placement) 
	{
	}
}
#endif
