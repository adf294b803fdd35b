using UnityEngine;
using System.Runtime.InteropServices;

#if UNITY_IOS && !UNITY_EDITOR
public class AdCapIOSPlugin {

    [DllImport ("__Internal")]
    public static extern void API_RegisterAllClientInfo(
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
    );

    [DllImport ("__Internal")]
	public static extern void API_RegisterAdCapClientInfo(
        string campaignId,
        string valderixId,
        string valderixNickName,
        string campaignName
    );

    [DllImport ("__Internal")]
	public static extern void API_RegisterYahooClientInfo(
        string campaignId,
        string valderixId,
        string valderixNickName
    );

    [DllImport ("__Internal")]
	public static extern void API_RegisterGlossom(
        string campaignId,
        string valderixId
    );

    [DllImport ("__Internal")]
	public static extern void API_RegisterTyphoonClientInfo(
        string campaignId,
        string valderixId
    );

    [DllImport ("__Internal")]
	public static extern void API_RegisterTyphoonGiftShopClientInfo(
        string campaignId,
        string valderixId
    );
}

#elif UNITY_IOS && UNITY_EDITOR
// There is no plugin, so need Mock Class for Unity editor.

public class AdCapIOSPlugin {
    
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
}
#endif
