using System;
using System.Collections.Generic;

public static class APIBase
{
  public static string MODULE = ServerDef.HOST + "/api/";
	public static ValderixRequest TermsOfUse() {
    // Terms page is under /application, not /api, and is fetched without an access token; its
    // reply is taken as it is, not as an API envelope.
    return new ValderixRequest(ServerDef.HOST + "/application/terms_of_use", null, needAccessToken: false, isAPIRequest: false);
  }
	
	public static ValderixRequest SignIn(String account, String password) {
    string url = MODULE + "sign_in";
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("account", account);
    parameters.Add("password", password);

    return new ValderixRequest(url, parameters, false);
  }
	
	public static ValderixRequest SignUp(String account, String password) {
    string url = MODULE + "sign_up";
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("account", account);
    parameters.Add("password", password);
    parameters.Add("country", AppInfo.GetCountryKey());
    // The "DalteTo" key matches the provider name that HasUserDataInPref checks.
    parameters.Add("sign_up_info", AccountProvider.GetSignUpInfoString("DalteTo"));

    return new ValderixRequest(url, parameters, false);
  }
}
