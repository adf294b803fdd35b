/*
 * Sends screen, event and timing records to Mixpanel as named events with property dictionaries.
 * Initialize runs on Awake and again lazily from each Log method until the flag is set. When
 * MixpanelAnalyticsDef reports enabled, it activates the game object and sets the token and the
 * app-wide super properties once. Every event passes through logMixpanelEvent, which adds the
 * current user's account before sending.
 */
using System.Collections.Generic;
using UnityEngine;

public class MixpanelAnalyticsLogger : MonoBehaviour, IAnalyticsLogger {
	private const long DEFAULT_VALUE = -1;
	private const string APP_PLATFORM = "Platform";
	private const string APP_QUALITY = "Quality";
	private const string APP_RESOLUTION = "Resolution";

	private const string PRODUCT_NAME = "ProductName";
	private const string BUNDLE_IDENTIFIER = "BundleIdentifier";
	private const string BUNDLE_VERSION = "BundleVersion";
	private const string USER_ACCOUNT = "UserAccount";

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
		return MixpanelAnalyticsDef.IsEnabled;
	}

	/// <summary>
	/// _isInitialized becomes true only when enabled, so while disabled every Log call runs
	/// Initialize again.
	/// </summary>
	public void Initialize() {
		checkEnable();

		if (!IsEnabled()) {
			return;
		}
		if (_isInitialized) {
			return;
		}

		initMixpanel();
		_isInitialized = true;
	}

	public void LogScreen(string title) {
		if (!_isInitialized) {
			Initialize();
		}
		string eventName = SCREEN_EVENT_NAME;
		var properties = new Dictionary<string, object>() {
			{ SCREEN_TITLE, title }
		};
		logMixpanelEvent(eventName, properties);
	}

	/// <summary>
	/// The category becomes the Mixpanel event name; a null label is left out and a value of -1
	/// marks no value, so LogEvent("Shop", "Buy", null, -1) sends event "Shop" with only Action,
	/// plus any user account.
	/// </summary>
	public void LogEvent(string category, string action, string label, long value) {
		if (!_isInitialized) {
			Initialize();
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

		logMixpanelEvent(category, properties);
	}

	public void LogTiming(string category, long interval, string name, string label) {
		if (!_isInitialized) {
			Initialize();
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

		logMixpanelEvent(category, properties);
	}

	private void checkEnable() {
		if (IsEnabled()) {
			gameObject.SetActive(true);
		}
	}

	private void initMixpanel() {
		Mixpanel.Token = MixpanelAnalyticsDef.TOKEN;
		initSuperProperties();
	}

	/// <summary>
	/// Writes into the per-event dictionary, and only when UserManager has a current user; events
	/// sent with no current user carry no account.
	/// </summary>
	private void setUser(IDictionary<string, object> properties) {
		var user = Singleton<UserManager>.Instance.CurrentUser();
		if (user != null) {
			properties.Add(USER_ACCOUNT, user.account);
		}
	}

	/// <summary>
	/// Platform, quality level name, screen size as width "x" height, and build identifiers; the
	/// _isInitialized guard keeps them from being added twice.
	/// </summary>
	private void initSuperProperties() {
		Mixpanel.SuperProperties.Add(APP_PLATFORM, Application.platform.ToString());
		Mixpanel.SuperProperties.Add(APP_QUALITY, QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Mixpanel.SuperProperties.Add(APP_RESOLUTION, Screen.width + "x" + Screen.height);
		Mixpanel.SuperProperties.Add(PRODUCT_NAME, MixpanelAnalyticsDef.PRODUCT_NAME);
		Mixpanel.SuperProperties.Add(BUNDLE_IDENTIFIER, MixpanelAnalyticsDef.BUNDLE_IDENTIFIER);
		Mixpanel.SuperProperties.Add(BUNDLE_VERSION, MixpanelAnalyticsDef.BUNDLE_VERSION);
	}

	private void logMixpanelEvent(string eventName, IDictionary<string, object> properties) {
		setUser(properties);
		Mixpanel.SendEvent(eventName, properties);
	}

	private void Awake() {
		Initialize();
	}
}
