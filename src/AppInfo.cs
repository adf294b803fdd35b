/// <summary>
/// Turns the build country and the stored region into the country key the server expects, and
/// reports whether a global build is still waiting for a region choice. Both static methods read
/// BuildConfig.Instance and PreferenceManager.Region.
/// </summary>
public class AppInfo : Singleton<AppInfo>
{
	private const string SERVER_COUNTRY_KEY_TAIWAN = "Taiwan";
	private const string SERVER_COUNTRY_KEY_US = "United States";
	private const string SERVER_COUNTRY_KEY_CHINA = "China";

	public string ProductName;
	public string BundleVersion;
	public string BundleVersionCode;
	public string BundleIdentifier;

	public static string GetCountryKey()
	{
		string country = BuildConfig.Instance.Country;

		if (country != null)
		{
			switch (country)
			{
			case SERVER_COUNTRY_KEY_CHINA:
				return SERVER_COUNTRY_KEY_CHINA;
			case BuildConfig.COUNTRY_GLOBAL:
				// In a global build, region "Global" gives "United States" and "Taiwan" gives
				// "Taiwan"; "Unknown" or any other region also falls through to "United States".
				if (PreferenceManager.Region == BuildConfig.REGION_GLOBAL)
					return SERVER_COUNTRY_KEY_US;
				if (PreferenceManager.Region == SERVER_COUNTRY_KEY_TAIWAN)
					return SERVER_COUNTRY_KEY_TAIWAN;
				return SERVER_COUNTRY_KEY_US;
			}
		}
		// A build country other than China or Global yields an empty key.
		return string.Empty;
	}

	public static bool NeedChooseRegion()
	{
		return BuildConfig.Instance.IsGlobalVersion() && PreferenceManager.Region == BuildConfig.REGION_UNKNOWN;
	}
}
