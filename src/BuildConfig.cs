using System;

public class BuildConfig : Singleton<BuildConfig>
{
	/// <summary>
	/// 中國
	/// </summary>
	public const string COUNTRY_CHINA = "China";
	/// <summary>
	/// 國際
	/// </summary>
	public const string COUNTRY_GLOBAL = "Global";

	/// <summary>
	/// 尚未選擇國家地區
	/// </summary>
	public const string REGION_UNKNOWN = "Unknown";
	/// <summary>
	/// 美國
	/// </summary>
	public const string REGION_GLOBAL = "Global";
	/// <summary>
	/// 台灣
	/// </summary>
	public const string REGION_TW = "Taiwan";

	/// <summary>
	/// 開發
	/// </summary>
	public const string ENV_DEVELOPMENT = "development";
	/// <summary>
	/// 測試
	/// </summary>
	public const string ENV_RELEASE = "release";
	/// <summary>
	/// 產品
	/// </summary>
	public const string ENV_PRODUCTION = "production";

	/// <summary>
	/// The static arrays are set before any instance exists, so these defaults resolve to index 0:
	/// China and development.
	/// </summary>
	public int CountryIndex = Array.IndexOf(COUNTRIES, COUNTRY_CHINA);
	public int EnvironmentIndex = Array.IndexOf(ENVIRONMENTS, ENV_DEVELOPMENT);

	/// <summary>
	/// The index fields select from these arrays, so reordering entries changes what a stored index
	/// picks; an out-of-range index makes Country or Env throw.
	/// </summary>
	public static string[] COUNTRIES = new string[] { COUNTRY_CHINA, COUNTRY_GLOBAL };
	public static string[] ENVIRONMENTS = new string[] { ENV_DEVELOPMENT, ENV_RELEASE, ENV_PRODUCTION };

	public string Country
	{
		get
		{
			return BuildConfig.COUNTRIES[CountryIndex];
		}
	}

	public string Env
	{
		get
		{
			return ENVIRONMENTS[EnvironmentIndex];
		}
	}

	/// <summary>
	/// 是否為中國版本
	/// </summary>
	/// <returns></returns>
	public bool IsChinaVersion()
	{
		return Country == BuildConfig.COUNTRY_CHINA;
	}

	/// <summary>
	/// 是否為全球版本
	/// </summary>
	/// <returns></returns>
	public bool IsGlobalVersion()
	{
		return Country == BuildConfig.COUNTRY_GLOBAL;
	}

	/// <summary>
	/// 是否為開發環境
	/// </summary>
	/// <returns></returns>
	public bool IsDevelopment()
	{
		return Env == ENV_DEVELOPMENT;
	}

	/// <summary>
	/// 是否為測試環境
	/// </summary>
	/// <returns></returns>
	public bool IsRelease()
	{
		return Env == ENV_RELEASE;
	}

	/// <summary>
	/// 是否為產品環境
	/// </summary>
	/// <returns></returns>
	public bool IsProduction()
	{
		return Env == ENV_PRODUCTION;
	}

	/// <summary>
	/// Unknown is not a valid region; it only marks that none was chosen.
	/// </summary>
	public bool IsValidRegion(string region)
	{
		return region == BuildConfig.REGION_GLOBAL || region == BuildConfig.REGION_TW;
	}
}
