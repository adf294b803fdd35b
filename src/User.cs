/*
 * Maps a user row in the local SQLite store, finds users by account or by a social login id,
 * lazily loads the user's game character for the current course, and validates sign-up and
 * change-password input. The two Check...Data methods run the static helpers in a fixed order and
 * return the localized message of the first rule that fails, or an empty string when every rule
 * passes.
 */
using System;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using SQLite4Unity3d;
using Valderix;
using AnalyticsEvents = Valderix.AnalyticsEvents;
public class User : ORMModel<User>
{
  public User(){
    
  }

  /// <summary>
  /// Cached by Gc and never reloaded, so a later change to current_course_id does not change the
  /// character returned.
  /// </summary>
  private Gamecharacter _gc;
  /// <summary>
  /// Anchored at both ends with +, so it needs one or more ASCII letters or digits and nothing
  /// else: "abc123" passes, "abc_1" and an empty string fail.
  /// </summary>
  private static string regxPattrenAZ09 = "^[A-Za-z0-9]+$";
	
  [PrimaryKey]
  public int id { get; set; }
  public string account { get; set; }
  public string language_setting { get; set; }
  public string twitter_id { get; set; }
  public string google_id { get; set; }
  public string facebook_id { get; set; }
  public string clever_id { get; set; }
  public string email { get; set; }
  public int current_course_id { get; set; }
  public int login_streak { get; set; }
  public int school_id { get; set; }
  public string nickname { get; set; }
  public string realname { get; set; }
  public string qq_connect_id { get; set; }
  public string wechat_id { get; set; }

  public static User FindByAccount(string account)
  {
    return Find(x=>x.account == account);
  }

  public static User FindByFacebookID(string fbID)
  {
    return Find(x=>x.facebook_id == fbID);
  }

  public static User FindByGoogleID(string gID)
  {
    return Find(x=>x.google_id == gID);
  }

  public static User FindByQQID(string qqID)
  {
    return Find(x=>x.qq_connect_id == qqID);
  }

  public static User FindByWechatID(string wechatID)
  {
    return Find(x=>x.wechat_id == wechatID);
  }

  /// <summary>
  /// Looks up the character matching both this user's id and current course. When the lookup gives
  /// null, a new empty Gamecharacter is cached instead, so callers never get null but may get an
  /// object with no stored row.
  /// </summary>
  public Gamecharacter Gc()
  {
    if (_gc == null)
    {
      _gc = Gamecharacter.Find(x => x.user_id == id && x.course_id == current_course_id);
      if (_gc == null) {
        _gc = new Gamecharacter ();
      }
    }
    return _gc;
  }

  /// <summary>
  /// Check order decides which message appears: for username "ab" with mismatched passwords, the
  /// length rule fails first and the Username4To15 tip is returned.
  /// </summary>
  public static string CheckSignUpData(string username,string pwd, string pwdAgain)
  {
    if(!CheckEmpty(username,pwd,pwdAgain))
    {
      return I2.Loc.ScriptLocalization.Get("SignIn/Tip/FieldEmpty", false);
    }

    if(!CheckEmpty(username,pwd,pwdAgain))
    {
      return I2.Loc.ScriptLocalization.Get("SignIn/Tip/FieldEmpty", false);
    }

    if(!CheckUsernameLength(username))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/Username4To15", false);
    }

    if(!CheckPasswordLength(pwd))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/Pwd8To128", false);
    }

    if(!ConfirmPassword(pwd,pwdAgain))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/PwdNotEqual", false);
    }

    if(!MatchAZ09(username))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/UsernameAZ09", false);
    }

    if(!MatchAZ09(pwd))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/PwdAZ09", false);
    }
    return string.Empty;
  }
  /// <summary>
  /// Only the new password must be letters and digits, but both old and new must be 8 to 128
  /// characters, so a 6-character old password gets the length tip.
  /// </summary>
  public static string CheckChangePassword(string oldpwd, string pwd, string pwdAgain)
  {
    if(!CheckEmpty(oldpwd,pwd,pwdAgain))
    {
      return I2.Loc.ScriptLocalization.Get("SignIn/Tip/FieldEmpty", false);
    }

    if(!CheckPasswordLength(pwd,oldpwd))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/Pwd8To128", false);
    }

    if(!ConfirmPassword(pwd,pwdAgain))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/PwdNotEqual", false);
    }

    if(!MatchAZ09(pwd))
    {
      return I2.Loc.ScriptLocalization.Get("SignUp/Tip/PwdAZ09", false);
    }
    return string.Empty;
  }

  /// <summary>
  /// A field of only spaces counts as empty because each value is trimmed first; a null argument
  /// throws NullReferenceException from Trim.
  /// </summary>
  public static bool CheckEmpty(string content1, string content2, string content3)
  {
    if( content1.Trim() == string.Empty || content2.Trim() == string.Empty || content3.Trim() == string.Empty )
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Bounds are inclusive: 8 and 128 characters pass, 7 and 129 fail. The second password is
  /// checked only when given.
  /// </summary>
  public static bool CheckPasswordLength(string pwd1, string pwd2 = null)
  {
    if( pwd1.Length < 8 || pwd1.Length > 128) 
    {
      return false;
    }
    if(pwd2 != null)
    {
      if( pwd2.Length < 8 || pwd2.Length > 128)
      {
        return false;
      }
    }
    return true;
  }

  public static bool CheckUsernameLength(string username)
  {
    if( username.Length < 4 || username.Length > 15) 
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// A mismatch is logged as a sign-up analytics event, also when called from CheckChangePassword.
  /// </summary>
  public static bool ConfirmPassword(string pwd, string pwdAgain)
  {
    if(pwd!=pwdAgain)
    {
      Singleton<AnalyticsManager>.Instance.Log(AnalyticsEvents.SignUpEvents.PasswordMismatch());
      return false;
    }
    return true;
  }
  public static bool MatchAZ09(string content)
  {
    if( ! Regex.IsMatch(content,regxPattrenAZ09))
    {
      return false;
    }
    return true;
  }
}
