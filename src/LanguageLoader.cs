using I2.Loc;
using RSG;

// Changes the player's language: the localization, the server's locale of the user and the local
// User row (its language_setting is the locale of the props' translations), and the shop items' names.
public class LanguageLoader : Singleton<LanguageLoader> {
	protected override void Initialize() {
		// updateTextFonts keeps reapplying the font of the current language, so it is started once.
		Singleton<FontsUtil>.Instance.updateTextFonts();
	}

	// isSwitchLocalization is false when the caller has already switched the localization
	// (ChangeLanguage does so through SetLanguage). Resolves with the code the server accepted.
	public IPromise<string> ChangeLanguage(string languageCode, bool isSwitchLocalization) {
		if (isSwitchLocalization) {
			LocalizationManager.CurrentLanguageCode = languageCode;
		}
		return Singleton<RequestManager>.Instance.DoQuery(APIUsers.ChangeLanguage(languageCode)).Then(response => {
			User user = Singleton<UserManager>.Instance.CurrentUser();
			user.language_setting = languageCode;
			user.Save();
			Singleton<PropsManager>.Instance.UpdateShopItemLocale();
			return Promise<string>.Resolved(languageCode);
		});
	}
}
