// Stand-in for Mixpanel-Unity (Mixpanel analytics): nothing is sent. SendEvent keeps each event with the super
// properties merged in Mixpanel.Events; like the library, it drops events while Token is unset.
using System.Collections.Generic;

public static class Mixpanel
{
	public static string Token;
	public static Dictionary<string, object> SuperProperties = new Dictionary<string, object>();
	public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

	public static void SendEvent(string eventName, IDictionary<string, object> properties = null)
	{
		if (string.IsNullOrEmpty(Token)) return;
		var all = new Dictionary<string, object>(SuperProperties);
		if (properties != null) {
			foreach (var property in properties) all[property.Key] = property.Value;
		}
		Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, all));
	}
}
