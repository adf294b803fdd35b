// Stand-in for Google Analytics plugin for Unity (GoogleAnalyticsV3): nothing is sent. Each hit is kept in
// GoogleAnalyticsV3.Hits as text: "screen:<title>", "event:<category>/<action>/<label>/<value>",
// "timing:<category>/<interval>/<name>/<label>" (missing parts empty).
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static readonly List<string> Hits = new List<string>();

	public string IOSTrackingCode;
	public string androidTrackingCode;
	public string otherTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;

	public void Dispose() { }

	public void LogScreen(string title)
	{
		Hits.Add("screen:" + title);
	}

	/// <summary>
	/// A hit is recorded even with no category or action, unlike the plugin, whose builder fails
	/// validation then and sends nothing.
	/// </summary>
	public void LogEvent(EventHitBuilder builder)
	{
		Hits.Add("event:" + builder.category + "/" + builder.action + "/" + builder.label + "/" + builder.value);
	}

	public void LogTiming(TimingHitBuilder builder)
	{
		Hits.Add("timing:" + builder.category + "/" + builder.interval + "/" + builder.name + "/" + builder.label);
	}
}

public class EventHitBuilder
{
	internal string category, action, label;
	internal long? value;

	public EventHitBuilder SetEventCategory(string text) { category = text; return this; }
	public EventHitBuilder SetEventAction(string text) { action = text; return this; }
	public EventHitBuilder SetEventLabel(string text) { label = text; return this; }
	public EventHitBuilder SetEventValue(long number) { value = number; return this; }
}

public class TimingHitBuilder
{
	internal string category, name, label;
	internal long interval;

	public TimingHitBuilder SetTimingCategory(string text) { category = text; return this; }
	public TimingHitBuilder SetTimingInterval(long number) { interval = number; return this; }
	public TimingHitBuilder SetTimingName(string text) { name = text; return this; }
	public TimingHitBuilder SetTimingLabel(string text) { label = text; return this; }
}
