/*
 * Sends screen, event and timing records as Unity Analytics custom events, but only in production
 * builds as reported by BuildConfig. Each Log method retries Initialize lazily and returns without
 * sending while the flag stays false. Awake also calls Initialize, which activates the game object
 * in production.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsLogger : MonoBehaviour, IAnalyticsLogger {
	private const long DEFAULT_VALUE = -1;

	private const string SCREEN_EVENT_NAME = "Screen";
	private const string SCREEN_TITLE = "Title";

	private const string TIMING_EVENT_NAME = "Timing";
	private const string TIMING_CATEGORY = "Category";
	private const string TIMING_INTERVAL = "Interval";
	private const string TIMING_NAME = "Name";
	private const string TIMING_LABEL = "Label";

	private const string EVENT_ACTION = "Action";
	private const string EVENT_LABEL = "Label";
	private const string EVENT_VALUE = "Value";

	private bool _isInitialized;

	public bool IsEnabled() {
		return Singleton<BuildConfig>.Instance.IsProduction();
	}

	public void Initialize() {
		checkEnable();

		if (!IsEnabled()) {
			return;
		}
		if (_isInitialized) {
			return;
		}
		_isInitialized = true;
	}

	public void LogScreen(string title) {
		if (!_isInitialized) {
			Initialize();
		}
		// Initialize sets the flag only in production builds, so other builds send nothing.
		if (!_isInitialized) {
			return;
		}
		string eventName = SCREEN_EVENT_NAME;
		var properties = new Dictionary<string, object>() {
			{ SCREEN_TITLE, title }
		};
		UnityEngine.Analytics.Analytics.CustomEvent(eventName, properties);
	}

	/// <summary>
	/// The category is the custom event name. Action is always set, Label only when non-null, and
	/// Value only when it differs from the -1 sentinel, so a value of 0 is still sent.
	/// </summary>
	public void LogEvent(string category, string action, string label, long value) {
		if (!_isInitialized) {
			Initialize();
		}
		if (!_isInitialized) {
			return;
		}

		var properties = new Dictionary<string, object>() {
			{ EVENT_ACTION, action }
		};

		if (label != null) {
			properties.Add(EVENT_LABEL, label);
		}

		if (value != DEFAULT_VALUE) {
			properties.Add(EVENT_VALUE, value);
		}

		UnityEngine.Analytics.Analytics.CustomEvent(category, properties);
	}

	/// <summary>
	/// Interval is always sent; name and label are added only when non-null, under the event named
	/// by category.
	/// </summary>
	public void LogTiming(string category, long interval, string name, string label) {
		if (!_isInitialized) {
			Initialize();
		}
		if (!_isInitialized) {
			return;
		}

		var properties = new Dictionary<string, object>() {
			{ TIMING_INTERVAL, interval }
		};

		if (name != null) {
			properties.Add(TIMING_NAME, name);
		}

		if (label != null) {
			properties.Add(TIMING_LABEL, label);
		}

		UnityEngine.Analytics.Analytics.CustomEvent(category, properties);
	}

	private void checkEnable() {
		if (IsEnabled()) {
			gameObject.SetActive(true);
		}
	}

	private void Awake() {
		Initialize();
	}
}
