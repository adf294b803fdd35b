/*
 * Builds the third-party sign-in requests. Each one puts the provider's token or user id in the
 * URL. It sends a sign_up_info parameter made by AccountProvider.GetSignUpInfoString with a
 * provider key, the same keys HasUserDataInPref checks. All four pass needAccessToken: false, and
 * all but WeChat also send the country key.
 */
using System.Collections.Generic;

public class APIOpenID {
  public static string MODULE = ServerDef.HOST + "/api/open_id/";

  public static ValderixRequest FacebookSignIn(string token, string fbUserId) {
    string url = MODULE + "facebook/" + token + "/" + fbUserId;
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("country", AppInfo.GetCountryKey());
    parameters.Add("sign_up_info", AccountProvider.GetSignUpInfoString("Facebook"));
    return new ValderixRequest(url, parameters, needAccessToken: false);
  }

  public static ValderixRequest GoogleSignIn(string authCode, string idToken, ValderixRequest.BeforeRetry beforeRetryHook = null) {
    // auth_code and id_token go into the query string rather than the path. This call alone also
    // passes a timeout, retries and the caller's beforeRetry hook, which defaults to null.
    string url = MODULE + "google_play_service?auth_code=" + authCode + "&id_token=" + idToken;

    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("country", AppInfo.GetCountryKey());
    parameters.Add("sign_up_info", AccountProvider.GetSignUpInfoString("Google"));

    return new ValderixRequest(url, parameters, needAccessToken: false, timeout: 10f, retries: 3, isAPIRequest: true, beforeRetry: beforeRetryHook);
  }

  public static ValderixRequest QQSignIn(string userID, string token, string userName = "") {
    // userName defaults to empty, which leaves the path ending in a slash, for example qq/tok/42/.
    string url = MODULE + "qq/" + token + "/" + userID + "/" + userName;
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("country", AppInfo.GetCountryKey());
    parameters.Add("sign_up_info", AccountProvider.GetSignUpInfoString("QQ"));

    return new ValderixRequest(url, parameters, needAccessToken: false);
  }

  public static ValderixRequest WeChatSignIn(string userID, string token, string userName = "") {
    // Only the token and the user id go into the path, and no country parameter is sent.
    string url = MODULE + "wechat/" + token + "/" + userID;

    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("sign_up_info", AccountProvider.GetSignUpInfoString("ProviderWeChat"));
    return new ValderixRequest(url, parameters, needAccessToken: false);
  }
}
