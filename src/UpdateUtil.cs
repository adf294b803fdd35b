/*
 * Checks whether the installed app version matches the store's version and reports the outcome as
 * a promise. CheckVersion resolves at once. CheckIOSVersion queries the store, then rejects with a
 * localized VersionNotCorrectException when the versions differ.
 */
using System;
using UnityEngine;
using RSG;
using UnityEngine.SceneManagement;

using System.Security.Cryptography;

using I2.Loc;
using Valderix.Exceptions;

public class UpdateUtil
{
    //iOS
    static IPromise CheckIOSVersion()
    {
        ValderixRequest getItunesRequest = APIUpdate.GetItunesVersion(AppStore.AppCode);

        return Singleton<RequestManager>.Instance.DoQuery(getItunesRequest)
            .Then(response =>
            {
                int resultCount = response.DataJSONObject()["resultCount"].AsInt;
                // A response with no listing counts as a pass and resolves.
                if (resultCount == 0)
                {
                    return Promise.Resolved();
                }

                string itunesVersion = response.DataJSONObject()["results"][0]["version"].Value;
                return compareIOSVersionConde(itunesVersion);
            });
    }

    static IPromise compareIOSVersionConde(string versionCode)
    {
        return new Promise((resolved, rejected) =>
        {
            // This is an exact string comparison with the bundle version. For example, 1.2 and
            // 1.2.0 differ and reject, and any newer or older store version also rejects.
            if (versionCode.Equals(Singleton<AppInfo>.Instance.BundleVersion) == false)
            {
                rejected(new VersionNotCorrectException(ScriptLocalization.Get("Global/VersionNotCorrectException")));
                return;
            }

            resolved();
        });
    }

    public static IPromise CheckVersion()
    {
        return Promise.Resolved();
    }
}
