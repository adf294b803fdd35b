/*
 * Reduces a URL to a short name: it captures the host and path, then deletes the scheme, numeric
 * and boolean segments and query strings.
 */
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;

public static class UrlUtil
{
    public const string REGEX_HTTPS = @"https?:\/\/";
    public const string REGEX_NUM = @"\/-?\d+";
    public const string REGEX_TRUE = @"\/[Tt]rue";
    public const string REGEX_FALSE = @"\/[Ff]alse";
    public const string REGEX_QUERY = @"\?.+";
    public const string REGEX_API = @"https?:\/\/(([^\/]+)\/api\/([^\/]+)(\/([^\/\d]+))?)";
    public const string REGEX_NON_API = @"https?:\/\/(([^\/]+)(\/([^\/\?]+))+)";

    public static string GetUrlNameRegexStr()
    {
        return CombineRegexStrs(
            REGEX_HTTPS,
            REGEX_NUM,
            REGEX_TRUE,
            REGEX_FALSE,
            REGEX_QUERY
        );
    }

    public static string GetUrlName(string url, bool isAPI = true)
    {
        string apiRegexStr = isAPI ? REGEX_API : REGEX_NON_API;
        Regex regex = new Regex(apiRegexStr);
        // Group 1 holds the host and path without the scheme; a URL that does not match gives an
        // empty string. Example: host h with path /a/7?x=1 and isAPI false captures h/a/7, and the
        // numeric pattern below leaves h/a.
        string rest = regex.Match(url).Groups[1].Value;

        Regex extrapartRegex = new Regex(GetUrlNameRegexStr());
        string result = extrapartRegex.Replace(rest, string.Empty);

        return result;
    }

    public static string CombineRegexStrs(params string[] regexStrList)
    {
        // Joins the patterns with |, so a match on any one of them counts. An empty list makes
        // Aggregate throw.
        return regexStrList.Aggregate((str1, str2) => str1 + "|" + str2);
    }
}
