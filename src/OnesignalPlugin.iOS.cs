#if UNITY_IOS && !UNITY_EDITOR

using UnityEngine;
using System.Runtime.InteropServices;

public class OnesignalPlugin  
{
	[DllImport("__Internal")]
	private static extern void startManually();

	[DllImport("__Internal")]
	private static extern void setPlayer(string playerId);
	
	[DllImport("__Internal")]
	private static extern void getTags(string externalUserId);

	[DllImport("__Internal")]
	private static extern void getNotificationRecord(string notificationId);

	
	/// <summary>
	/// Set this game device's Player ID as a tag in the OneSignal backend, 
	/// so that I can identify this particular device and send push notifications 
	/// from my backend directly to it as opposed to everyone using the game.
	///
	/// 這個函數，就是向 OneSignal 的後台註記目前玩家的 Token ID。
	/// 為怎麼不直接用 Token ID？我猜可能是因為發推播的時候，要的不是 Token ID，
	/// 因為系統百分百可使用，所以可能是留著非自動化管理時，
	/// 可以用其它 ID(可暗示的) 來註記，而不是一串臭長的Token字元。
	///
	/// 因此我想與其傳送 wpid，不如直接傳送 Valderix ID。（確認 Token 是否存在以及因為裝置遺失而有問題後，解決方案之一）
	/// </summary>
	public static void SetPlayer(string playerId) 
	{
		#if UNITY_IOS
		setPlayer(playerId);
		#endif
	}
	
    /// <summary>
	/// 這個函數是從 http://util.onesignal.com/docs/en/?shell#getweb 取得
	/// 
	/// 被搜尋的玩家可從下列兩種方式取得 Token ID ：
	/// 
	/// 當玩家註冊 OneSignal 的推播時可透過 OneSignalPush.getIdsAvailable 函數取得
	/// 當玩家收到推播時可透過工具現場取得Token ID
	/// 
	/// param email : to be used in looking up players
	/// param twitter : to be used in looking up players
	/// param facebook : to be used in looking up players
	/// param tags : A list of filters used in looking up players
	/// appId (string) required : app where player is subscribed
	/// param playerId (string) required : unique id for one of your players
	/// 
	/// This so far only means, send info, but not receive the return values.
	/// </summary>
	public static void GetTags(string externalUserId) 
	{
		#if UNITY_IOS
		getTags(externalUserId);
		#endif
	}

    /// <summary>
    /// GetNotificationRecord
    /// 從 https://documentation.onesignal.com/docs/notifications-view-notification 取得通知訊息(notification)詳細記錄
    ///
    /// 這個函數(正確來說是 API)可以透過 Notification ID 找到這個通知的結果: successful or failed，
    /// （好比我們的歡迎通知的 Notification ID 存在 Backend），如果通知成功就還算好，
    /// 如果不成功，就可以找出原因，確認是不是 Token ID 掛了(也有可能是一開始就錯誤)
    /// 
    /// param printFormat (string, pretty or json or html) : optional : This parameter will format the returned notification JSON with newlines and indentation in GET requests. (optional)
    /// param notificationId (string) required : The Notification ID for the notification to view.
    /// 
    /// 但可惜，這個函數打不通我怕是 Header 沒加好 ............. orz
    /// 
    /// 因此需要我把 Request 丟到 Backend 去發送，得到結果回傳後再給 Unity 作進一步處理
    /// </summary>
	public static void GetNotificationRecord(string notificationId) 
	{
		#if UNITY_IOS
		getNotificationRecord(notificationId);
		#endif
	}

	public static void StartManually() 
	{
		#if UNITY_IOS
		startManually();
		#endif
	}
	
	/// <summary>
	/// OneSignal_StartDone
	///
	/// 啟動過程結束，無論結果如何，都會使用這隻函數。
	/// 這個函數非 Plugin 提供的 Methods，是我自訂的函數。
	/// </summary>
	public static void OneSignal_StartDone(string done) 
	{
		
	}
}

#endif
