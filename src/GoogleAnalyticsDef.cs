/// <summary>
/// Picks analytics settings from the BuildConfig and AppInfo singletons. IsEnabled is true only for
/// a build that is both the global version and production, so China-version and non-production
/// builds get false. TRACKING_CODE checks the region first and then switches on the Env string,
/// which must exactly match "development", "release" or "production". An unrecognised Env falls
/// back to the develop code for China but to the product code for the global version. A build that
/// is neither region also gets the global product code. The product name, bundle identifier and
/// bundle version are read from AppInfo on every access.
/// </summary>
public class GoogleAnalyticsDef
{
    public static class CHINA
    {
        public const string TRACKING_CODE_DEVELOP = "UA-XXXXXXXX-2";
        public const string TRACKING_CODE_RELEASE = "UA-XXXXXXXX-2";
        public const string TRACKING_CODE_PRODUCT = "UA-XXXXXXXX-1";
    }

    public static class GLOBAL
    {
        public const string TRACKING_CODE_DEVELOP = "UA-YYYYYYYY-1";
        public const string TRACKING_CODE_RELEASE = "UA-YYYYYYYY-1";
        public const string TRACKING_CODE_PRODUCT = "UA-YYYYYYYY-1";
    }

    public static bool IsEnabled
    {
        get
        {
            return Singleton<BuildConfig>.Instance.IsGlobalVersion() && Singleton<BuildConfig>.Instance.IsProduction();
        }
    }

    public static string TRACKING_CODE
    {
        get
        {
            if (Singleton<BuildConfig>.Instance.IsChinaVersion())
            {
                switch (Singleton<BuildConfig>.Instance.Env)
                {
                    case "development":
                        return CHINA.TRACKING_CODE_DEVELOP;
                    case "release":
                        return CHINA.TRACKING_CODE_RELEASE;
                    case "production":
                        return CHINA.TRACKING_CODE_PRODUCT;
                }
                return CHINA.TRACKING_CODE_DEVELOP;
            }
            else if (Singleton<BuildConfig>.Instance.IsGlobalVersion())
            {
                switch (Singleton<BuildConfig>.Instance.Env)
                {
                    case "development":
                        return GLOBAL.TRACKING_CODE_DEVELOP;
                    case "release":
                        return GLOBAL.TRACKING_CODE_RELEASE;
                    case "production":
                        return GLOBAL.TRACKING_CODE_PRODUCT;
                }

                return GLOBAL.TRACKING_CODE_PRODUCT;
            }
            return GLOBAL.TRACKING_CODE_PRODUCT;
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
