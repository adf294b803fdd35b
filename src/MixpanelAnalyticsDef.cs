/// <summary>
/// Holds per-region, per-environment token tables. TOKEN checks the build region first and then
/// matches the Env string exactly against "development", "release" or "production". Any other Env
/// falls back to the develop token in both the China and global branches. A build that is neither
/// the China nor the global version gets string.Empty. IsEnabled is a constant false that does not
/// depend on the build configuration. The product name, bundle identifier and bundle version are
/// read from AppInfo on each access.
/// </summary>
public class MixpanelAnalyticsDef
{
    public static class CHINA
    {
        public const string TOKEN_DEVELOP = "YOUR_MIXPANEL_TOKEN";
        public const string TOKEN_RELEASE = "";
        public const string TOKEN_PRODUCT = "";
    }

    public static class USA
    {
        public const string TOKEN_DEVELOP = "";
        public const string TOKEN_RELEASE = "";
        public const string TOKEN_PRODUCT = "";
    }

    public static bool IsEnabled
    {
        get
        {
            return false;
        }
    }

    public static string TOKEN
    {
        get
        {
            if (Singleton<BuildConfig>.Instance.IsChinaVersion())
            {
                switch (Singleton<BuildConfig>.Instance.Env)
                {
                    case "development":
                        return CHINA.TOKEN_DEVELOP;
                    case "release":
                        return CHINA.TOKEN_RELEASE;
                    case "production":
                        return CHINA.TOKEN_PRODUCT;
                }
                return CHINA.TOKEN_DEVELOP;
            }
            else if (Singleton<BuildConfig>.Instance.IsGlobalVersion())
            {
                switch (Singleton<BuildConfig>.Instance.Env)
                {
                    case "development":
                        return USA.TOKEN_DEVELOP;
                    case "release":
                        return USA.TOKEN_RELEASE;
                    case "production":
                        return USA.TOKEN_PRODUCT;
                }

                return USA.TOKEN_DEVELOP;
            }
            return string.Empty;
        }
    }

    public static string PRODUCT_NAME
    {
        get
        {
            return Singleton<AppInfo>.Instance.ProductName;
        }
    }

    public static string BUNDLE_IDENTIFIER
    {
        get
        {
            return Singleton<AppInfo>.Instance.BundleIdentifier;
        }
    }

    public static string BUNDLE_VERSION
    {
        get
        {
            return Singleton<AppInfo>.Instance.BundleVersion;
        }
    }
}
