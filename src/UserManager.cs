/*
 * Resolves the signed-in user and their game character, and wraps account requests. The user is
 * looked up by login provider and cached in a static field until ResetCurrentUser clears it.
 */
using System;
using RSG;
using UnityEngine;
using Valderix.Exceptions;

public class UserManager : Singleton<UserManager>
{
    static User _currentUser;

    #region Current Gc
    public float GetCurrentGcQuotaRatio()
    {
        return CurrentGc().quota / CurrentGc().quota_maximum;
    }
    #endregion

    #region Current User
    public void ResetCurrentUser()
    {
        _currentUser = null;
    }

    public User CurrentUser()
    {
        // While signed out this returns null without clearing the cache.
        if (AccountProviderManager.Instance.IsSignOut)
        {
            return null;
        }

        if (_currentUser == null)
        {
            // An unrecognised provider string leaves the cache null, so the lookup is tried again
            // on each call.
            switch (PreferenceManager.LoginProvider)
            {
                case "DalteTo":
                    _currentUser = User.FindByAccount(PreferenceManager.Account);
                    break;
                case "Facebook":
                    _currentUser = User.FindByFacebookID(PreferenceManager.LoginProviderID);
                    break;
                case "Google":
                    _currentUser = User.FindByGoogleID(PreferenceManager.LoginProviderID);
                    break;
                case "QQ":
                    _currentUser = User.FindByQQID(PreferenceManager.LoginProviderID);
                    break;
                case "ProviderWeChat":
                    _currentUser = User.FindByWechatID(PreferenceManager.LoginProviderID);
                    break;
            }
        }

        return _currentUser;
    }

    public Gamecharacter CurrentGc()
    {
        if (AccountProviderManager.Instance.IsSignOut)
        {
            return null;
        }

        // Assumes CurrentUser is non-null when not signed out; a failed lookup throws here.
        return CurrentUser().Gc();
    }
    #endregion

    #region Account Manipulator
    public IPromise DoChangePassword(string orgPassword, string newPassword)
    {
        var request = APIUsers.ChangePassword(orgPassword, newPassword);
        return RequestManager.Instance.DoQuery(request)
            .Then(
                (response) =>
                {
                    return Promise.Resolved();
                })
            .Catch(
                (Exception err) =>
                {
                    // Rethrowing inside Catch rejects the returned promise, so callers see the
                    // original error.
                    throw err;
                });
    }

    public IPromise UpdateBackpackItem(int id, int itemAmount, int totalPrice)
    {

            // Optimistic update gold.
            CurrentGc().money += totalPrice;
            // The money change happens before, and regardless of, the outcome of the backpack
            // update.
            return CurrentGc().SetBackpackItemQuantity(id, itemAmount);
    }
    #endregion
}
