/*
 * Static factories, one class per app area, that build IAnalyticsLog events. Each class fixes a
 * CATEGORY string. Its methods pair that category with an action verb such as "Click", "Select" or
 * "Failed" and a label constant, so a shared label like "Back" stays distinct by category. No
 * factory logs anything itself: the caller passes a logger to the returned object's Log method.
 * Methods that take no number leave the value at the event's default of -1.
 */
namespace Valderix.AnalyticsEvents
{
	/// <summary>
	/// Events from answering a question. Outcome actions carry no label, while clicks and failures
	/// put the detail in the label.
	/// </summary>
	public static class AnswerQuestionEvents
	{
		/// <summary>
		/// These strings are sent verbatim, so editing one splits reports into those recorded
		/// before and after the edit.
		/// </summary>
		public const string CATEGORY 				= "AnswerQuestion";
		public const string LABEL_EXPLANATION 		= "Explanation";
		public const string LABEL_SHARE 			= "Share";
		public const string LABEL_ANSWER			= "Answer";
		public const string LABEL_GIVE_UP			= "GiveUp";

		/// <summary>
		/// Outcomes differ only by action. A correct answer produces (AnswerQuestion, Correct,
		/// null, -1).
		/// </summary>
		public static IAnalyticsLog AnswerCorrect()
		{
			return new AnalyticsEvent(CATEGORY, "Correct");
		}

		public static IAnalyticsLog AnswerWrong()
		{
			return new AnalyticsEvent(CATEGORY, "Wrong");
		}

		/// <summary>
		/// LABEL_GIVE_UP is passed as the action here, so this event has action "GiveUp" and no
		/// label.
		/// </summary>
		public static IAnalyticsLog AnswerGiveUp()
		{
			return new AnalyticsEvent(CATEGORY, LABEL_GIVE_UP);
		}
		
		public static IAnalyticsLog AnswerResume()
		{
			return new AnalyticsEvent(CATEGORY, "Resume");
		}

		/// <summary>
		/// Both clicks share the action "Click" and are told apart only by their label.
		/// </summary>
		public static IAnalyticsLog ClickExplanation()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_EXPLANATION);
		}

		public static IAnalyticsLog ClickShare()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SHARE);
		}

		/// <summary>
		/// The label joins a prefix and the error text, so errorString "timeout" gives
		/// "GiveUp:timeout". A null errorString yields just "GiveUp:", because C# concatenation
		/// treats null as empty.
		/// </summary>
		public static IAnalyticsLog GiveUpExcepiton(string errorString)
		{
			return new AnalyticsEvent(CATEGORY, "Failed", "GiveUp:" + errorString);
		}

		/// <summary>
		/// Shares the "Failed" action with GiveUpExcepiton. Only the "Answer:" prefix in the label
		/// separates the two failure sources.
		/// </summary>
		public static IAnalyticsLog AnswerExcepiton(string errorString)
		{
			return new AnalyticsEvent(CATEGORY, "Failed", "Answer:" + errorString);
		}
	}

	/// <summary>
	/// App lifecycle events. Suspend and resume carry the level name as their label.
	/// </summary>
	public static class AppEvents 
	{
		public const string CATEGORY 					= "App";
		public const string LABEL_NO_NETWORK 			= "NoNetwork";

		/// <summary>
		/// Start and Quit carry neither a label nor a value, so they are distinguished only by
		/// action.
		/// </summary>
		public static IAnalyticsLog AppStart()
		{
			return new AnalyticsEvent(CATEGORY, "Start");
		}

		public static IAnalyticsLog AppQuit()
		{
			return new AnalyticsEvent(CATEGORY, "Quit");
		}

		/// <summary>
		/// levelName goes straight into the label, so a null name produces an unlabeled suspend
		/// event.
		/// </summary>
		public static IAnalyticsLog AppSuspend(string levelName)
		{
			return new AnalyticsEvent(CATEGORY, "Suspend", levelName);
		}

		public static IAnalyticsLog AppResume(string levelName)
		{
			return new AnalyticsEvent(CATEGORY, "Resume", levelName);
		}

		public static IAnalyticsLog AppConnectNoNetwork()
		{
			return new AnalyticsEvent(CATEGORY, "Connect", LABEL_NO_NETWORK);
		}
	}

	/// <summary>
	/// Content-selection events. Each picker level (publisher, subject, book volume, section)
	/// reports a Select with its chosen index, and navigation buttons report Clicks.
	/// </summary>
	public static class ChooseContentEvents
	{
		public const string CATEGORY            = "ChooseContent";
		public const string LABEL_CHOOSE_CONTENT = "ChooseContent";
        public const string LABEL_PUBLISHER     = "Publisher";
		public const string LABEL_SUBJECT       = "Subject";
        public const string LABEL_BOOK_VOLUME   = "BookVolume";
		public const string LABEL_SECTION       = "Section";
		public const string LABEL_BACK          = "Back";
		public const string LABEL_PREVIOUS      = "Previous";
		public const string LABEL_SELECT_ALL    = "SelectAll";
		public const string LABEL_UNSELECT_ALL  = "UnSelectAll";
		public const string LABEL_UPDATE        = "Update";
		public const string LABEL_OK            = "OK";

		public static IAnalyticsLog ClickChooseContent()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CHOOSE_CONTENT);
		}

		/// <summary>
		/// The int index widens to the long value field, so index 3 gives (ChooseContent, Select,
		/// Publisher, 3).
		/// </summary>
		public static IAnalyticsLog SelectPublisher(int index)
		{
            return new AnalyticsEvent(CATEGORY, "Select", LABEL_PUBLISHER, index);
		}

		public static IAnalyticsLog SelectSubject(int index)
		{
            return new AnalyticsEvent(CATEGORY, "Select", LABEL_SUBJECT, index);
		}

		public static IAnalyticsLog SelectBookVolume(int index)
		{
            return new AnalyticsEvent(CATEGORY, "Select", LABEL_BOOK_VOLUME, index);
		}

		public static IAnalyticsLog SelectSection(int index)
		{
            return new AnalyticsEvent(CATEGORY, "Select", LABEL_SECTION, index);
		}

		/// <summary>
		/// Back and Previous have separate labels, so the two buttons are counted apart.
		/// </summary>
		public static IAnalyticsLog ClickBack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_BACK);
		}

		public static IAnalyticsLog ClickPrevious()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_PREVIOUS);
		}

		public static IAnalyticsLog ClickSelectAll()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SELECT_ALL);
		}

		public static IAnalyticsLog ClickUnSelectAll()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_UNSELECT_ALL);
		}

		public static IAnalyticsLog ClickUpdate()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_UPDATE);
		}

		public static IAnalyticsLog ClickOk()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_OK);
		}
	}

	/// <summary>
	/// Hexagon map events. The UserInfo-prefixed labels share the Click action with the other map
	/// buttons and are distinguished only by label.
	/// </summary>
	public static class HexagonMapEvents
	{
		public const string CATEGORY            	= "HexagonMap";
		public const string LABEL_BACK 				= "Back";
		public const string LABEL_CHOOSE_CONTENT 	= "ChooseContent";
		public const string LABEL_SHOP 				= "Shop";
		public const string LABEL_AVATAR 			= "Avatar";
		public const string LABEL_LAND 				= "Land";
		public const string LABEL_COMPASS 			= "Compass";
		public const string LABEL_ATTACK 			= "Attack";
		public const string LABEL_TRAIN 			= "Train";
		public const string LABEL_BACKPACK 			= "Backpack";
		public const string LABEL_MESSAGE 			= "Message";
		public const string LABEL_MONSTER 			= "Monster";

		public const string LABEL_USERINFO_AVATAR 		= "UserInfoAvatar";
		public const string LABEL_USERINFO_BACK 		= "UserInfoBack";
		public const string LABEL_USERINFO_PROFILE 		= "UserInfoProfile";
		public const string LABEL_USERINFO_RANKING 		= "UserInfoRanking";
		public const string LABEL_USERINFO_MESSAGE 		= "UserInfoMessage";
		public const string LABEL_USERINFO_ACHIEVEMENTS	= "UserInfoAchievements";
		public const string LABEL_USERINFO_MISSON_BOOK 	= "UserInfoMissionBook";
		public const string LABEL_USERINFO_MONSTERS 	= "UserInfoMonsters";
		public const string LABEL_USERINFO_MODE 		= "UserInfoMode";

		public static IAnalyticsLog ClickBack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_BACK);
		}

		public static IAnalyticsLog ClickChooseContent()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CHOOSE_CONTENT);
		}

		public static IAnalyticsLog ClickShop()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SHOP);
		}

		public static IAnalyticsLog ClickAvatar()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_AVATAR);
		}

		/// <summary>
		/// SelectLand is the only event in this class that uses the "Select" action; every other
		/// one is a Click.
		/// </summary>
		public static IAnalyticsLog SelectLand()
		{
			return new AnalyticsEvent(CATEGORY, "Select", LABEL_LAND);
		}

		public static IAnalyticsLog ClickCompass()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_COMPASS);
		}

		public static IAnalyticsLog ClickAttack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_ATTACK);
		}

		public static IAnalyticsLog ClickTrain()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_TRAIN);
		}

		public static IAnalyticsLog ClickBackpack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_BACKPACK);
		}

		public static IAnalyticsLog ClickMessage()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_MESSAGE);
		}

		public static IAnalyticsLog ClickMonster()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_MONSTER);
		}

		public static IAnalyticsLog ClickUserInfoAvatar()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_AVATAR);
		}

		public static IAnalyticsLog ClickUserInfoBack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_BACK);
		}

		public static IAnalyticsLog ClickUserInfoProfile()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_PROFILE);
		}

		public static IAnalyticsLog ClickUserInfoRanking()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_RANKING);
		}

		public static IAnalyticsLog ClickUserInfoMessage()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_MESSAGE);
		}

		public static IAnalyticsLog ClickUserInfoAchievements()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_ACHIEVEMENTS);
		}

		public static IAnalyticsLog ClickUserInfoMissionBook()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_MISSON_BOOK);
		}

		public static IAnalyticsLog ClickUserInfoMonsters()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_MONSTERS);
		}

		public static IAnalyticsLog ClickUserInfoMode()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_USERINFO_MODE);
		}
	}

	/// <summary>
	/// Main-menu clicks, one label per button. Several labels match those in other classes, so
	/// reports are separated by the "MainMenu" category.
	/// </summary>
	public static class MainMenuEvents
	{
		public const string CATEGORY            	= "MainMenu";
		public const string LABEL_CHOOSE_CONTENT 	= "ChooseContent";
		public const string LABEL_PRACTICE 			= "Practice";
		public const string LABEL_SHOP 				= "Shop";
		public const string LABEL_MAP 				= "Map";
		public const string LABEL_SETTINGS 			= "Settings";
		public const string LABEL_TUTORIAL			= "Tutorial";
		public const string LABEL_LOG_OUT 			= "LogOut";
		public const string LABEL_COURSE_LOBBY 		= "CourseLobby";

		public static IAnalyticsLog ClickChooseContent()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CHOOSE_CONTENT);
		}

		public static IAnalyticsLog ClickPractice()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_PRACTICE);
		}

		public static IAnalyticsLog ClickShop()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SHOP);
		}

		public static IAnalyticsLog ClickMap()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_MAP);
		}

		public static IAnalyticsLog ClickSettings()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SETTINGS);
		}

		public static IAnalyticsLog ClickTutorial()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_TUTORIAL);
		}

		public static IAnalyticsLog ClickLogOut()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_LOG_OUT);
		}

		public static IAnalyticsLog ClickCourseLobby()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_COURSE_LOBBY);
		}
	}

	/// <summary>
	/// Mission clicks, covering details, start, quit, completion and reward, each with its own
	/// label.
	/// </summary>
	public static class MissionEvents
	{
		public const string CATEGORY            		= "Mission";
		public const string LABEL_MISSION_DETAIL		= "MissionDetail";
		public const string LABEL_START_MISSION 		= "StartMission";
		public const string LABEL_QUIT_MISSION 			= "QuitMission";
		public const string LABEL_COMPLETE_MISSION 		= "CompleteMission";
		public const string LABEL_GET_REWARD 			= "GetReward";

		public static IAnalyticsLog ClickMissionDetail()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_MISSION_DETAIL);
		}

		public static IAnalyticsLog ClickStartMission()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_START_MISSION);
		}

		public static IAnalyticsLog ClickQuitMission()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_QUIT_MISSION);
		}

		public static IAnalyticsLog ClickCompleteMission()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_COMPLETE_MISSION);
		}

		public static IAnalyticsLog ClickGetReward()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_GET_REWARD);
		}
	}

	/// <summary>
	/// Ranking events. ChangeClass uses the "Change" action, while the drop-down and class-menu
	/// controls report Clicks.
	/// </summary>
	public static class RankingEvents
	{
		public const string CATEGORY                          = "Ranking";
		public const string LABEL_TERRITORY_RANKING          = "TerritoryRanking";
		public const string LABEL_ANSWER_RANKING             = "AnswerRanking";
		public const string LABEL_SHOW_MY_RANK               = "ShowMyRank";
		public const string LABEL_TOP_PLAYERS                = "TopPlayers";
		public const string LABEL_RANK                       = "Rank";
		public const string LABEL_CLASS                      = "Class";
		public const string LABEL_CLASS_DROP_DOWN            = "ClassDropDown";
		public const string LABEL_CLASS_DROP_DOWN_TRIANGLE   = "ClassDropDownTriangle";
		public const string LABEL_CLASS_MENU_CONFIRM         = "ClassMenuConfrim";
		public const string LABEL_CLASS_MENU_BACK            = "ClassMenuBack";

		public static IAnalyticsLog ClickTerritoryRanking()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_TERRITORY_RANKING);
		}

		public static IAnalyticsLog ClickAnswerRanking()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_ANSWER_RANKING);
		}

		public static IAnalyticsLog ClickShowMyRank()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SHOW_MY_RANK);
		}

		public static IAnalyticsLog ClickTopPlayers()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_TOP_PLAYERS);
		}

		public static IAnalyticsLog ClickRank()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_RANK);
		}

		public static IAnalyticsLog ChangeClass()
		{
			return new AnalyticsEvent(CATEGORY, "Change", LABEL_CLASS);
		}

		/// <summary>
		/// The drop-down and its triangle have separate labels, so the two controls are reported
		/// separately.
		/// </summary>
		public static IAnalyticsLog ClickClassDropDown()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CLASS_DROP_DOWN);
		}

		public static IAnalyticsLog ClickClassDropDownTriangle()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CLASS_DROP_DOWN_TRIANGLE);
		}

		public static IAnalyticsLog ClickClassMenuConfirm()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CLASS_MENU_CONFIRM);
		}

		public static IAnalyticsLog ClickClassMenuBack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_CLASS_MENU_BACK);
		}
	}

	/// <summary>
	/// Settings events grouped by panel: the sound, password and language panels each have an open
	/// click plus actions for the controls inside them.
	/// </summary>
	public static class SettingsEvents
	{
		public const string CATEGORY             	= "Settings";
		public const string LABEL_BACK               = "Back";
		public const string LABEL_PANEL_SOUND        = "PanelSound";
		public const string LABEL_VOLUME_BAR         = "VolumeBar";
		public const string LABEL_VOLUME_SILENT      = "VolumeSilent";
		public const string LABEL_SOUND_ON           = "SoundOn";
		public const string LABEL_SOUND_OFF          = "SoundOff";
		public const string LABEL_PANEL_PASSWORD     = "PanelPassword";
		public const string LABEL_PASSWORD_OK        = "PasswordOK";
		public const string LABEL_PASSWORD_SUCCESS   = "PasswordSuccess";
		public const string LABEL_PANEL_LANGUAGE     = "PanelLanguage";
		public const string LABEL_ENGLISH            = "English";
		public const string LABEL_TRADITIONAL_CHINESE= "TraditionalChinese";
		public const string LABEL_SIMPLIFIED_CHINESE = "SimplifiedChinese";

		public static IAnalyticsLog ClickBack()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_BACK);
		}

		public static IAnalyticsLog ClickPanelSound()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_PANEL_SOUND);
		}

		/// <summary>
		/// The "Use" and "Turn" actions separate moving the volume bar from toggling silence or
		/// sound.
		/// </summary>
		public static IAnalyticsLog UseVolumeBar()
		{
			return new AnalyticsEvent(CATEGORY, "Use", LABEL_VOLUME_BAR);
		}

		public static IAnalyticsLog TurnVolumeSilent()
		{
			return new AnalyticsEvent(CATEGORY, "Turn", LABEL_VOLUME_SILENT);
		}

		public static IAnalyticsLog TurnSoundOn()
		{
			return new AnalyticsEvent(CATEGORY, "Turn", LABEL_SOUND_ON);
		}

		public static IAnalyticsLog TurnSoundOff()
		{
			return new AnalyticsEvent(CATEGORY, "Turn", LABEL_SOUND_OFF);
		}

		public static IAnalyticsLog ClickPanelPassword()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_PANEL_PASSWORD);
		}

		public static IAnalyticsLog ClickPasswordOk()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_PASSWORD_OK);
		}

		/// <summary>
		/// Uses the "Change" action rather than "Click", so a successful change is counted apart
		/// from ClickPasswordOk.
		/// </summary>
		public static IAnalyticsLog ChangePasswordSuccess()
		{
			return new AnalyticsEvent(CATEGORY, "Change", LABEL_PASSWORD_SUCCESS);
		}

		public static IAnalyticsLog ClickPanelLanguage()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_PANEL_LANGUAGE);
		}

		public static IAnalyticsLog ClickEnglish()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_ENGLISH);
		}

		public static IAnalyticsLog ClickTraditionalChinese()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_TRADITIONAL_CHINESE);
		}

		public static IAnalyticsLog ClickSimplifiedChinese()
		{
			return new AnalyticsEvent(CATEGORY, "Click", LABEL_SIMPLIFIED_CHINESE);
		}

		/// <summary>
		/// Matches the code exactly and case-sensitively, so "en", "zh-TW" and "zh-CN" each pick
		/// their own label. Any other code, such as "ja" or "EN", falls to the default and is
		/// reported as TraditionalChinese. A null langCode also reaches the default.
		/// </summary>
		public static IAnalyticsLog SelectLanguage(string langCode)
		{
			switch (langCode)
			{
				case "en":
					return ClickEnglish();
				case "zh-TW":
					return ClickTraditionalChinese();
				case "zh-CN":
					return ClickSimplifiedChinese();
				default:
					return ClickTraditionalChinese();
			}
		}
	}

	/// <summary>
	/// Sign-in outcomes. The label records whether the sign-in was manual or automatic.
	/// </summary>
	public static class SignInEvents 
	{
		public const string CATEGORY 					= "SignIn";
		public const string LABEL_MANUAL 				= "Manual";
		public const string LABEL_AUTO					= "Auto";

		/// <summary>
		/// gcId becomes the event value, so a manual success for id 42 gives (SignIn, Success,
		/// Manual, 42). The failure events keep the default of -1.
		/// </summary>
		public static IAnalyticsLog SignInSuccess(long gcId)
		{
			return new AnalyticsEvent(CATEGORY, "Success", LABEL_MANUAL, gcId);
		}

		public static IAnalyticsLog SignInFailed()
		{
			return new AnalyticsEvent(CATEGORY, "Failed", LABEL_MANUAL);
		}

		public static IAnalyticsLog AutoSignInSuccess(long gcId)
		{
			return new AnalyticsEvent(CATEGORY, "Success", LABEL_AUTO, gcId);
		}

		public static IAnalyticsLog AutoSignInFailed()
		{
			return new AnalyticsEvent(CATEGORY, "Failed", LABEL_AUTO);
		}
	}

	/// <summary>
	/// Sign-up outcomes. Unlike sign-in, the label holds the failure reason.
	/// </summary>
	public static class SignUpEvents
	{
		public const string CATEGORY = "SignUp";
		public const string LABEL_PASSWORD_MISMATCH = "PasswordMismatch";

		/// <summary>
		/// A null label is passed explicitly so that gcId can fill the value slot.
		/// </summary>
		public static IAnalyticsLog SignUpSuccess(long gcId)
		{
			return new AnalyticsEvent(CATEGORY, "Success", null, gcId);
		}

		/// <summary>
		/// failReason is sent verbatim as the label.
		/// </summary>
		public static IAnalyticsLog SignUpFailed(string failReason)
		{
			return new AnalyticsEvent(CATEGORY, "Failed", failReason);
		}

		/// <summary>
		/// Produces (SignUp, Failed, PasswordMismatch, -1) through SignUpFailed.
		/// </summary>
		public static IAnalyticsLog PasswordMismatch()
		{
			return SignUpFailed(LABEL_PASSWORD_MISMATCH);
		}
	}
}
