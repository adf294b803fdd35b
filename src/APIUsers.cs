/*
 * Builds the user-account requests. Changing the password, updating the locale and registering for
 * push all post form parameters under /api/users/. GetNearByGcIDs instead puts x and y in a query
 * string under a /users/ path outside the API module.
 */
using System;
using System.Collections.Generic;

public static class APIUsers
{
  public static string MODULE = ServerDef.HOST + "/api/users/";

	public static ValderixRequest ChangePassword(String orgPassword, String newPassword) {
    string url = MODULE + "change_password";

    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("new_password", newPassword);
    parameters.Add("org_password", orgPassword);

    // The access token goes with it as with every request; false only skips the check that the reply is for the current user.
    return new ValderixRequest(url, parameters, needAccessToken: false);
  }
	
	public static ValderixRequest ChangeLanguage(String languageCode) {
    string url = MODULE + "update_locale";

    Dictionary<string, string> parameters = new Dictionary<string, string>();
    // languageCode is sent unchanged as the locale parameter.
    parameters.Add("locale", languageCode);

    return new ValderixRequest(url, parameters);
  }

  public static ValderixRequest GetNearByGcIDs(int x, int y) {
    // Built from ServerDef.HOST directly, and the only call here that passes isAPIRequest: false.
    return new ValderixRequest(ServerDef.HOST + "/users/get_nearby_user_gc_id?x=" + x + "&y=" + y, null, isAPIRequest: false);
  }

  public static ValderixRequest RegisterPushClient(string platform, string regId) {
    string url = MODULE + "app_register_for_push";

    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("platform", platform);
    // platform and regId are sent exactly as given; nothing here checks their values.
    parameters.Add("reg_id", regId);

    return new ValderixRequest(url, parameters);
  }

}
