using UnityEngine;

public class AdCapAndroidPlugin
{
    #region Y3 api

    /// <summary>
    /// All sixteen parameters are strings, so the compiler cannot catch two arguments passed in
    /// swapped order; callers must match this order exactly.
    /// </summary>
    public static void API_RegisterAllClientInfo(
        string app_id, 
        string clientId, 
        string valderixId, 
        string valderixNickName, 
        string campaignId, 
        string otherInfo,
        string adid, 
        string mobilemac, 
        string mobileip, 
        string mobileversion, 
        string mobileaccount, 
        string mobileuuid, 
        string ip, 
        string mac, 
        string androidid, 
        string androidmodel
        )
    {
    }

    public static void API_RegisterAdCapClientInfo(
        string campaignId,
        string valderixId,
        string valderixNickName,
        string campaignName)
    {
    }

    public static void API_RegisterYahooClientInfo(
        string campaignId,
        string valderixId,
        string valderixNickName)
    {
    }

    public static void API_RegisterGlossom(
        string campaignId,
        string valderixId)
    {
    }

    public static void API_RegisterTyphoonClientInfo(
        string campaignId,
        string valderixId)
    {
    }

    public static void API_RegisterTyphoonGiftShopClientInfo(
        string campaignId,
        string valderixId)
    {
    }

    #endregion
}
