using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class InAppPurchaseIOSPlugin
{
#if UNITY_IOS
	/// <summary>
	/// Get the specified index.
	/// It need a autorelease object NSString, not a reference type.
	/// But it instantly turn a reference type if it succeeds to be set.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	[DllImport ("__Internal")]
	private static extern string getProductIdentifier(int index);

	[DllImport ("__Internal")]
	private static extern string getProductLocalizedTitle(int index);

	[DllImport ("__Internal")]
	private static extern string getProductLocalizedDescription(int index);

	[DllImport ("__Internal")]
	private static extern string getPurchaseUntilDate();

	/// <summary>
	/// Requests purchase from iPhone.
	/// </summary>
	/// <param name="identifier">The identifier of the product to purchase.</param>
	/// <param name="developerPayload">If this purchase can be supplemented (recoverable), exclusion will occur if there is already a purchase in the store with the same payload. You can recover it from here.</param>
    [DllImport ("__Internal")]
	private static extern void purchaseProduct(string identifier, string developerPayload);

	[DllImport ("__Internal")]
	private static extern void checkAllTransaction();

    [DllImport ("__Internal")]
	private static extern void consume(string jsonData);

	[DllImport ("__Internal")]
	private static extern void addPurchasableProduct(string identifier);

	[DllImport ("__Internal")]
	private static extern void recoverLostPurchase();

    [DllImport ("__Internal")]
	private static extern int getProductNum();

	[DllImport ("__Internal")]
	private static extern void initializeInAppPurchaseAPI();
#endif

	public static void InitializeInAppPurchaseAPI()
	{
		#if UNITY_IOS
        initializeInAppPurchaseAPI();
		#endif
    }
	
	public static int GetProductNumIOS()
	{
		#if UNITY_IOS
        return getProductNum();
		#endif
        return 0;
    }

    public static string GetProductIdentifierIOS(int index)
	{
		#if UNITY_IOS
        return getProductIdentifier(index);
		#endif
        return "";
    }

    public static string GetProductLocalizedTitleIOS(int index)
	{
		#if UNITY_IOS
        // You should use NSString to return this.
        return getProductLocalizedTitle(index);
		#endif
		return "";
    }

    public static string GetProductLocalizedDescriptionIOS(int index)
	{
		#if UNITY_IOS
        return getProductLocalizedDescription(index);
		#endif
        return "";
    }

    public static void AddPurchasableProductIOS(string identifier)
	{
		#if UNITY_IOS
        addPurchasableProduct(identifier);
		#endif
    }

    public static string GetPurchaseUntilDateIOS()
    {
		#if UNITY_IOS
        // You should use NSString to return this.
        return getPurchaseUntilDate();
		#endif
        return "";
    }

    /// <summary>
    /// Requests purchase from iPhone.
    /// </summary>
    /// <param name="identifier">The identifier of the product to purchase.</param>
    /// <param name="developerPayload">If this purchase can be supplemented (recoverable), exclusion will occur if there is already a purchase in the store with the same payload. You can recover it from here.</param>
    public static void PurchaseProductIOS(string identifier, string developerPayload)
	{
		#if UNITY_IOS
        purchaseProduct(identifier, developerPayload);
		#endif
    }
	
	 //////////////////
	 // for TapJoy
	 //////////////////
	public static void CheckAllTransaction()
	{
#if UNITY_IOS
		checkAllTransaction();
#endif
	}

	public static void ConsumeIOSItemWithJsonObject(string jsonData)
	{
#if UNITY_IOS
		consume(jsonData);
#endif
	}
}
