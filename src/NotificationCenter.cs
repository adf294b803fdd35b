/*
 * Schedules and clears local reminder notifications around app pause and resume, and passes push
 * registration ids and incoming pushes through the UTNotifications manager. Initialize runs after
 * sign-in through InitWhenUserChange. It fetches the manager, turns push listening off and
 * subscribes the two handlers; notifyManager is the state every other method shares. On pause,
 * listening is switched on and a fresh set of reminders is scheduled. On resume, listening is
 * switched off and pending or shown notifications are removed, as Reset and Awake also do.
 */
using UnityEngine;
using System.Collections.Generic;
using UTNotifications;

public class NotificationCenter : Singleton<NotificationCenter> {
    public const string PROFILE_DEFAULT = "dalteto_base";
    Manager notifyManager;

    private void Awake()
    {
        clearAllLocalNotification();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            //監聽推播訊號
            setReceiveServerPushEnable (true);

            //應用程式暫停的時候，就會排程N天後的上線提醒
             scheduleForCallUserBack ();
        }
        else
        {
            //不進行訊號的監聽
            setReceiveServerPushEnable (false);

            //清除所有之前已經排程的上線提醒
            clearAllLocalNotification ();
        }
    }

    #region public function

    /**
    * 等待登入之後才能進行初始化動作
    */
    public void InitWhenUserChange () {
        Initialize ();
    }

    /**
    * 登出的時候進行Reset的動作
    */
    public void Reset () {
        //清除所有之前已經排程的上線提醒
        clearAllLocalNotification ();
    }

    #endregion

    /// <summary>
    /// setReceiveServerPushEnable must run before the subscriptions below, since it is what assigns
    /// notifyManager.
    /// </summary>
    protected override void Initialize () {
        base.Initialize ();

        //不監聽推播訊號
        setReceiveServerPushEnable (false);

        //設定 Token 收到的事件
        // Removed first, so each sign-in leaves one handler of each on the manager.
        notifyManager.OnSendRegistrationId -= onRegistrationIdReceived;
        notifyManager.OnSendRegistrationId += onRegistrationIdReceived;
        notifyManager.OnNotificationsReceived -= onNotificationsReceived;
        notifyManager.OnNotificationsReceived += onNotificationsReceived;
    }

    /**
    * 註冊的時候，將 native code 產生的 token 送回後台 server (callback)
    */
    void registerPushRegIdToDalteTo (string providerName, string regID){
        var request = APIUsers.RegisterPushClient (providerName, regID);
        Singleton<RequestManager>.Instance.DoQuery (request);
    }

    void onNotificationsReceived (IList<ReceivedNotification> notifications) {
        foreach (ReceivedNotification notification in notifications) {
            // Each incoming push is shown again as a local notification with its title and text
            // and a fresh random id.
            notifyManager.PostLocalNotification (notification.title,
                notification.text,
                genRandomID(), null, PROFILE_DEFAULT
            );
        }
    }

    /**
    * onRegistrationIdReceived 是 native plugin 會自動呼叫的 delegate
    */
    void onRegistrationIdReceived (string providerName, string registrationId) {
        // Because the upload runs inside a promise callback, an exception from it becomes a
        // rejected promise instead of propagating back into the plugin's delegate call.
        RSG.Promise.Resolved ()
            .Then (() => {
                registerPushRegIdToDalteTo (providerName, registrationId);
            });
    }

    int getSecondsOfDays (int days) {
        return days * 24 * 60 * 60;
    }

    void scheduleForCallUserBack () {
        // Cleared first so that each pause replaces the reminders instead of adding another set on
        // top of the old ones.
        clearAllLocalNotification ();

        // With no signed-in user, the reminders fire after 1, 3 and 7 days; otherwise they fire
        // after 3, 7, 15 and 30 days. For example, getSecondsOfDays(3) = 3 * 86400 = 259200
        // seconds.
        if (Singleton<UserManager>.Instance.CurrentUser () == null) {
            callUserBack (getSecondsOfDays(1), "Notification/Local/NeverSignIn/FirstDay");
            callUserBack (getSecondsOfDays(3), "Notification/Local/NeverSignIn/ThirdDay");
            callUserBack (getSecondsOfDays(7), "Notification/Local/NeverSignIn/SeventhDay");
        } else {
            callUserBack (getSecondsOfDays(3), "Notification/Local/SignInNotOpen/After3Days");
            callUserBack (getSecondsOfDays(7), "Notification/Local/SignInNotOpen/After7Days");
            callUserBack (getSecondsOfDays(15), "Notification/Local/SignInNotOpen/After15Days");
            callUserBack (getSecondsOfDays(30), "Notification/Local/SignInNotOpen/After30Days");
        }
    }

    /// <summary>
    /// The title is empty and the body is the localized text for translationKey. It is looked up at
    /// scheduling time, so it uses the language active when the app was paused.
    /// </summary>
    void callUserBack (int secods, string translationKey) {
        notifyManager.ScheduleNotification (
            secods,
            string.Empty,
            I2.Loc.ScriptLocalization.Get(translationKey),
            genRandomID(), null, PROFILE_DEFAULT
        );
    }

    int genRandomID () {
        // Unity's integer Random.Range excludes its upper bound, so ids fall in 1..999998.
        return Random.Range (1, 999999);
    }

    /**
    * 在 log out 或者手動設定是否要接收broadcast messages
    * 該訊號是用來接收server的推送使用的，不會傷害到register的行為
    */
    void setReceiveServerPushEnable (bool enable = false) {
        notifyManager = Manager.Instance;
        notifyManager.Initialize (enable, 0, false);
    }

    void clearAllLocalNotification () {
        //初始化或者手動清除的時候，有可能已經被destory掉，這個時候，要跳過不清除
        if (notifyManager == null) {
            return;
        }

        notifyManager.HideAllNotifications ();
        notifyManager.CancelAllNotifications ();

        //clear up the icon badge
        notifyManager.SetBadge (0);
    }
}
