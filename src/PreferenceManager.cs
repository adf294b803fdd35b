/*
 * Stores login data, settings and cached timestamps in Unity's PlayerPrefs through static
 * properties, each tied to one key constant. Most setters call PlayerPrefs.Save at once. The two
 * update-time setters only call SetString, so those values wait for the next save. ClearAll resets
 * the login fields. HasUserDataInPref reads them back to test whether the fields the stored
 * provider needs are all non-empty. Although the class is a MonoBehaviour, it keeps no instance
 * state.
 */
using System;
using System.IO;
using UnityEngine;
using Valderix.Exceptions;

public class PreferenceManager : MonoBehaviour
{
	/// <summary>
	/// These strings are the stored identities: renaming one leaves the values already saved under
	/// the old name unread.
	/// </summary>
	private const string KEY_ACCESS_TOKEN = "accessToken";
	private const string KEY_ACCOUNT = "account";
	private const string KEY_PASSWORD = "password";
	private const string KEY_PREVIOUS_SCENES = "previousScenes";
	private const string KEY_IS_FIRST_LOGIN = "isFirstLogin";
	private const string KEY_IS_RESUME_FIGHT = "isResumeFight";
	private const string KEY_AUDIO_VOLUME_MUSIC = "audioVolumeMusic";
	private const string KEY_AUDIO_VOLUME_EFFECT = "audioVolumeEffect";
  private const string KEY_HAS_DOING_QSET = "hasDoingQset";
  private const string KEY_MONSTER_UPDATE_TIME = "monsterUpdateTime";
  private const string KEY_TERRAIN_UPDATE_TIME = "terrainUpdateTime";
  private const string KEY_IS_KNOW_LAND_CAN_TRAIN = "isKnowLandCanTrain";
  private const string KEY_LAST_CHECK_MSG_TIME = "lastCheckMessageTime";
  private const string KEY_LAST_BATTLE_TYPE = "lastBattleType";
  private const string KEY_REGION = "chooseRegion";
  private const string KEY_LOGIN_PROVIDER = "loginProvider";
  private const string KEY_LOGIN_PROVIDER_TOKEN = "loginProviderToken";
  private const string KEY_LOGIN_PROVIDER_USER_ID = "loginProviderUserId";
  private const string KEY_LOGIN_PROVIDER_TOKEN_EXPIRE_DATETIME = "loginProviderTokenExpireDatetime";

	/// <summary>
	/// Resets only the login data, IsKnowLandCanTrain and Region. The audio, first-login,
	/// battle-type, message-time and update-time values are kept. Each assignment goes through its
	/// setter, so Save runs once per property. Region goes back to "Unknown", the same value its
	/// getter returns when the key is absent.
	/// </summary>
	public static void ClearAll()
	{
		AccessToken = String.Empty;
		Account = String.Empty;
		Password = String.Empty;
    LoginProviderToken = String.Empty;
    LoginProvider = String.Empty;
    LoginProviderID = String.Empty;
    LoginProviderTokenExpireDatetime = String.Empty;
    IsKnowLandCanTrain = false;
    Region = "Unknown";
	}

	/// <summary>
	/// Each provider needs different fields. With "Google" only LoginProviderID must be non-empty,
	/// while "DalteTo" needs the token, account and password, and the password is decrypted during
	/// the check. An empty or unknown provider returns false.
	/// </summary>
	public static bool HasUserDataInPref()
	{
		if (LoginProvider == "DalteTo")
      return AccessToken != String.Empty && Account != String.Empty && Password != String.Empty;

    if (LoginProvider == "Facebook")
      return LoginProviderToken != String.Empty && LoginProviderID != String.Empty;

    if (LoginProvider == "Google")
      return LoginProviderID != String.Empty;

    if (LoginProvider == "QQ")
      return LoginProviderToken != String.Empty && LoginProviderID != String.Empty;

    if (LoginProvider == "ProviderWeChat")
      return LoginProviderToken != String.Empty && LoginProviderID != String.Empty;

    return false;
	}

  /// <summary>
  /// 是否第一次登入
  /// </summary>
  public static bool IsFirstLogin
  {
    get
    {
      // Reads as true when the key has never been set; the flag is stored as 1 or 0.
      return PlayerPrefs.GetInt(KEY_IS_FIRST_LOGIN, 1) == 1 ? true : false;
    }
    set
    {
      PlayerPrefs.SetInt(KEY_IS_FIRST_LOGIN, value ? 1 : 0);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// 是否有從事作答的章節
  /// </summary>
  public static bool HasDoingQset
  {
    get
    {
      // An absent key, or any stored value other than 1, reads as false.
      return PlayerPrefs.GetInt(KEY_HAS_DOING_QSET, 0) == 1 ? true : false;
    }
    set
    {
      PlayerPrefs.SetInt(KEY_HAS_DOING_QSET, value ? 1 : 0);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// 用來當作登入授權
  /// </summary>
  public static String AccessToken
  {
    get
    {
      return PlayerPrefs.GetString(KEY_ACCESS_TOKEN);
    }
    set
    {
      PlayerPrefs.SetString(KEY_ACCESS_TOKEN, value);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// 使用者登入帳號
  /// </summary>
  public static String Account
  {
    get
    {
      // Read back in lower case, so an account saved as "AbC" returns "abc", while the stored text
      // keeps its original case.
      return PlayerPrefs.GetString(KEY_ACCOUNT).ToLower();
    }
    set
    {
      PlayerPrefs.SetString(KEY_ACCOUNT, value);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// 使用者登入密碼
  /// </summary>
  public static String Password
  {
    get
    {
      // Only the output of StringEncryption.Encrypt is stored, and Decrypt turns it back on every
      // read, so the two calls must stay paired.
      return StringEncryption.Decrypt(PlayerPrefs.GetString(KEY_PASSWORD));
    }
    set
    {
      PlayerPrefs.SetString(KEY_PASSWORD, StringEncryption.Encrypt(value));
      PlayerPrefs.Save();
    }
  }

  public static String Region
  {
    get
    {
      return PlayerPrefs.GetString(KEY_REGION, "Unknown");
    }
    set
    {
      PlayerPrefs.SetString(KEY_REGION, value);
      PlayerPrefs.Save();
    }
  }

	/// <summary>
	/// Both temp paths are built on each access from Application.persistentDataPath; the properties
	/// only name the files and write nothing.
	/// </summary>
	public static String QuestionTmpHtmlPath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, "question.html");
		}
	}

	public static String QExplanationTmpHtmlPath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, "explanation.html");
		}
	}

  /// <summary>
  /// 上一個場景
  /// 若非顯示場景時，需將顯示場景放入其中(回到上一個顯示場景)
  /// </summary>
  public static String PreviousScenes
  {
    get
    {
      return PlayerPrefs.GetString(KEY_PREVIOUS_SCENES);
    }
    set
    {
      PlayerPrefs.SetString(KEY_PREVIOUS_SCENES, value);
      PlayerPrefs.Save();
    }
  }

  public static string LastCheckMsgTime
  {
    get
    {
      // An absent key reads as an empty string; the value is kept as the caller's text and is
      // never parsed.
      return PlayerPrefs.GetString(KEY_LAST_CHECK_MSG_TIME, String.Empty);
    }
    set
    {
      PlayerPrefs.SetString(KEY_LAST_CHECK_MSG_TIME, value);
      PlayerPrefs.Save();
    }
  }

	public static int AudioVolumeMusic
	{
		get
		{
			return PlayerPrefs.GetInt(KEY_AUDIO_VOLUME_MUSIC, 0);
		}
		set
		{
			// A value outside AudioController.VOLUME_MIN to VOLUME_MAX is dropped without notice
			// and the stored volume stays as it was. A volume that was never set reads as 0.
			if (value < AudioController.VOLUME_MIN || value > AudioController.VOLUME_MAX)
				return;
			
			PlayerPrefs.SetInt(KEY_AUDIO_VOLUME_MUSIC, value);
			PlayerPrefs.Save();
		}
	}

  public static int LastBattleType
  {
    get
    {
      return PlayerPrefs.GetInt(KEY_LAST_BATTLE_TYPE, 1);
    }
    set
    {
      PlayerPrefs.SetInt(KEY_LAST_BATTLE_TYPE, value);
      PlayerPrefs.Save();
    }
  }

	public static bool AudioEffectSound
	{
		get
		{
			// Stored as 1 or 0 under the effect-volume key, and reads as on when never set.
			return PlayerPrefs.GetInt(KEY_AUDIO_VOLUME_EFFECT, 1) == 1 ? true : false;
		}
		set
		{
			PlayerPrefs.SetInt(KEY_AUDIO_VOLUME_EFFECT, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool IsKnowLandCanTrain
	{
		get
		{
			return PlayerPrefs.GetInt(KEY_IS_KNOW_LAND_CAN_TRAIN, 0) == 1 ? true : false;
		}
		set
		{
			PlayerPrefs.SetInt(KEY_IS_KNOW_LAND_CAN_TRAIN, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static DateTime LastTerrainUpdateTime
	{
		get
		{
			// Kept as the text of DateTime.ToBinary. An unset key falls back to the binary form of
			// new DateTime(), which is DateTime.MinValue, so any real timestamp compares as later.
			// Stored text that is not a number makes Convert.ToInt64 throw.
			String binaryStr = PlayerPrefs.GetString(KEY_TERRAIN_UPDATE_TIME, new DateTime().ToBinary().ToString());
			Int64 timeBinary = Convert.ToInt64(binaryStr);
			return DateTime.FromBinary(timeBinary);
		}
		set
		{
			PlayerPrefs.SetString(KEY_TERRAIN_UPDATE_TIME, value.ToBinary().ToString());
		}
	}

	public static DateTime LastMonsterUpdateTime
	{
		get
		{
			// Uses the same encoding and the same MinValue fallback as LastTerrainUpdateTime.
			String binaryStr = PlayerPrefs.GetString(KEY_MONSTER_UPDATE_TIME, new DateTime().ToBinary().ToString());
			Int64 timeBinary = Convert.ToInt64(binaryStr);
			return DateTime.FromBinary(timeBinary);
		}
		set
		{
			PlayerPrefs.SetString(KEY_MONSTER_UPDATE_TIME, value.ToBinary().ToString());
		}
	}

  public static string LoginProviderToken
  {
    get
    {
      return PlayerPrefs.GetString(KEY_LOGIN_PROVIDER_TOKEN);
    }
    set
    {
      PlayerPrefs.SetString(KEY_LOGIN_PROVIDER_TOKEN, value);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// Holds the provider key that HasUserDataInPref branches on, such as "Google" or "DalteTo". An
  /// absent key reads as empty, and that check then returns false.
  /// </summary>
  public static string LoginProvider
  {
    get
    {
      return PlayerPrefs.GetString(KEY_LOGIN_PROVIDER);
    }
    set
    {
      PlayerPrefs.SetString(KEY_LOGIN_PROVIDER, value);
      PlayerPrefs.Save();
    }
  }

  public static string LoginProviderID
  {
    get
    {
      return PlayerPrefs.GetString(KEY_LOGIN_PROVIDER_USER_ID);
    }
    set
    {
      PlayerPrefs.SetString(KEY_LOGIN_PROVIDER_USER_ID, value);
      PlayerPrefs.Save();
    }
  }

  public static string LoginProviderTokenExpireDatetime
  {
    get
    {
      return PlayerPrefs.GetString(KEY_LOGIN_PROVIDER_TOKEN_EXPIRE_DATETIME);
    }
    set
    {
      PlayerPrefs.SetString(KEY_LOGIN_PROVIDER_TOKEN_EXPIRE_DATETIME, value);
      PlayerPrefs.Save();
    }
  }
}
