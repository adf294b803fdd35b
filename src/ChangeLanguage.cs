/*
 * Applies the base language setting, then returns the language loader's promise for switching to
 * that code.
 */
using I2.Loc;
using RSG;

public class ChangeLanguage : SetLanguage {
  public IPromise<string> ApplyLanguage() {
    base.ApplyLanguage();
    var languageCode = LocalizationManager.GetLanguageCode(_Language);
    return Singleton<LanguageLoader>.Instance.ChangeLanguage(languageCode, false);
  }
}
