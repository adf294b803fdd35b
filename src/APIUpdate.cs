/// <summary>
/// Builds a lookup request on the build's iTunes host for the given code.
/// </summary>
public class APIUpdate
{
  public static ValderixRequest GetItunesVersion(string code) {
    return new ValderixRequest(ServerDef.iTunesHost + "lookup?id=" + code, null, needAccessToken: false, isAPIRequest: false);
  }
}
