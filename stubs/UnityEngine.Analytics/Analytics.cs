// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; each custom event is kept in Analytics.Events.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		/// <summary>
		/// Ok is returned for every call, whatever the name or data; Unity can also return results
		/// such as NotInitialized.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
			return AnalyticsResult.Ok;
		}
	}
}
