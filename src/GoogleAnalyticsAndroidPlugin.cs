/*
 * Android analytics entry points with empty bodies: each call returns without sending anything,
 * whatever placement value it gets.
 */
using UnityEngine;

public static class GoogleAnalyticsAndroidPlugin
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
