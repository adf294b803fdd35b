using UnityEngine;

public class InAppPurchaseAndroidPlugin
{
    /// <summary>
    /// Takes a key, unlike InitializeInAppPurchaseAPI in InAppPurchaseIOSPlugin, which takes none.
    /// </summary>
    public static void InitializeAndroidInAppPurchaseAPI(string key)
	{
	}

	public static int GetProductNumAndroid()
	{
		return 0;
    }

    /// <summary>
    /// These getters return an empty string rather than null, as does the iOS fallback.
    /// </summary>
    public static string GetProductIdentifierAndroid(int index)
	{
		return "";
    }

    public static string GetProductLocalizedTitleAndroid(int index)
	{
		return "";
    }

    public static string GetProductLocalizedDescriptionAndroid(int index)
	{
		return "";
    }

	/// <summary>
	/// All five values, amount included, are passed as strings.
	/// </summary>
	public static void AddProductToCacheAndroid(string identifier, string type, string description, string title, string amount)
	{
	}

    public static void AddPurchasableProductAndroid(string identifier)
	{
    }

    public static string GetPurchaseUntilDateAndroid()
    {
        return "";
    }

    /// <summary>
    /// Requests purchase from native.
    /// </summary>
    /// <param name="identifier">The identifier of the product to purchase.</param>
    /// <param name="developerPayload">If this purchase can be supplemented (recoverable), exclusion will occur if there is already a purchase in the store with the same payload. You can recover it from here.</param>
    public static void PurchaseProductAndroid(string identifier, string developerPayload)
	{
	}

	 //////////////////
	 // for TapJoy
	 //////////////////

	public static void ConsumeAndroidItemWithJsonObject(string jsonData)
	{
	}
}
