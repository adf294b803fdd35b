/// <summary>
/// Builds the App Store link and app code from the build configuration. Each property checks for
/// the China build first, then the global build, and otherwise falls back to a default. All three
/// branches return the same value, and StoreUrl puts ServerDef.iTunesHost in front of it.
/// </summary>
public class AppStore
{
	public static string StoreUrl
	{
		get
		{
			if (Singleton<BuildConfig>.Instance.IsChinaVersion())
			{
				return ServerDef.iTunesHost + "app/idYOUR_APP_ID";
			}
			if (Singleton<BuildConfig>.Instance.IsGlobalVersion())
			{
				return ServerDef.iTunesHost + "app/idYOUR_APP_ID";
			}
			return ServerDef.iTunesHost + "app/idYOUR_APP_ID";
		}
	}

	public static string AppCode
	{
		get
		{
			if (Singleton<BuildConfig>.Instance.IsChinaVersion())
			{
				return "YOUR_APP_ID";
			}
			if (Singleton<BuildConfig>.Instance.IsGlobalVersion())
			{
				return "YOUR_APP_ID";
			}
			return "YOUR_APP_ID";
		}
	}

	protected const string DALTETO_ITUNES_ID_CN = "YOUR_APP_ID";

	protected const string DALTETO_ITUNES_ID_TW = "YOUR_APP_ID";

	protected const string DALTETO_ITUNES_ID_US = "YOUR_APP_ID";
}
