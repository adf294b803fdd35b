/*
 * Sends screen, event and timing hits to a GoogleAnalyticsV3 component, which is set up once from
 * GoogleAnalyticsDef constants. Awake calls Initialize. Each Log method calls Initialize again
 * while it has not yet succeeded, then forwards the hit whenever the component is assigned.
 */
using UnityEngine;

public class GoogleAnalyticsLogger : MonoBehaviour, IAnalyticsLogger {
    /// <summary>
    /// Sentinel for LogEvent: passing -1 as the value leaves the event value off the hit.
    /// </summary>
    private const long DEFAULT_VALUE = -1L;
    private bool _isInitialized;

    public GoogleAnalyticsV3 googleAnalyticsV3;

    public bool IsEnabled() {
        return GoogleAnalyticsDef.IsEnabled;
    }

    public void Initialize() {
        // Runs before the enabled check, so the game object and component are switched on only
        // when analytics is enabled.
        checkEnable();
        if (!IsEnabled()) return;
        if (_isInitialized) return;
        if (googleAnalyticsV3 == null) return;

        googleAnalyticsV3.Dispose();
        googleAnalyticsV3.IOSTrackingCode = GoogleAnalyticsDef.TRACKING_CODE;
        googleAnalyticsV3.androidTrackingCode = GoogleAnalyticsDef.TRACKING_CODE;
        googleAnalyticsV3.otherTrackingCode = GoogleAnalyticsDef.TRACKING_CODE;
        googleAnalyticsV3.productName = GoogleAnalyticsDef.PRODUCT_NAME;
        googleAnalyticsV3.bundleIdentifier = GoogleAnalyticsDef.BUNDLE_IDENTIFIER;
        googleAnalyticsV3.bundleVersion = GoogleAnalyticsDef.BUNDLE_VERSION;

        // Set only after every field is assigned; any early return above leaves it false, so the
        // next Log call retries.
        _isInitialized = true;
    }

    public void LogScreen(string title) {
        if (googleAnalyticsV3 != null) {
            if (!_isInitialized) Initialize();
            googleAnalyticsV3.LogScreen(title);
        }
    }

    public void LogEvent(string category, string action, string label, long value) {
        if (googleAnalyticsV3 != null) {
            if (!_isInitialized) Initialize();
            EventHitBuilder builder = new EventHitBuilder()
                .SetEventCategory(category)
                .SetEventAction(action);
            // A null label is left off the hit rather than sent empty.
            if (label != null) builder.SetEventLabel(label);
            if (value != DEFAULT_VALUE) builder.SetEventValue(value);

            googleAnalyticsV3.LogEvent(builder);
        }
    }

    public void LogTiming(string category, long interval, string name, string label) {
        if (googleAnalyticsV3 != null) {
            if (!_isInitialized) Initialize();
            TimingHitBuilder builder = new TimingHitBuilder()
                    .SetTimingCategory(category)
                    .SetTimingInterval(interval);
            // Null name or label is skipped; only category and interval are always set.
            if (name != null) builder.SetTimingName(name);
            if (label != null) builder.SetTimingLabel(label);
            googleAnalyticsV3.LogTiming(builder);
        }
    }

    private void checkEnable() {
        if (IsEnabled()) {
            this.gameObject.SetActive(true);
            if (googleAnalyticsV3 != null) googleAnalyticsV3.enabled = true;
        }
    }

    void Awake() {
        Initialize();
    }
}
