/*
 * Keeps active UI Text components on the Chinese font that matches the current localization
 * language. Start loads both fonts from Resources and picks the TW one. updateTextFonts then
 * chooses by language code and reassigns fonts in a pass that repeats itself.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using RSG;

public class FontsUtil : Singleton<FontsUtil> 
{
	public const string FONT_PATH_TW = "Fonts/DFYuanStd-W5";
    public const string FONT_PATH_CN = "Fonts/DFPYuanW5";

	private Font _textFontTW = null;
    private Font _textFontCN = null;

	private Font _currentFont = null;

    void Start()
    {
        _textFontTW = Resources.Load(FONT_PATH_TW) as Font;
        _textFontCN = Resources.Load(FONT_PATH_CN) as Font;
        _currentFont = _textFontTW;
    }

    /// <summary>
    /// Applies the Simplified or Traditional Chinese font matching the current language
    /// to all texts, and keeps reapplying it.
    /// </summary>
    public void updateTextFonts()
    {
        Singleton<TimerUtil>.Instance.WaitFor(0.2f).Then(() =>
        {
            switch (LocalizationManager.CurrentLanguageCode)
            {
                case "zh-CN":
                    this._currentFont = this._textFontCN;
                    break;
                case "zh-TW":
                    this._currentFont = this._textFontTW;
                    break;
                // Any other language code keeps whichever font was chosen last.
                default:
                    break;
            }

            // update texts fonts
            Text[] txts = GameObject.FindObjectsOfType<Text>();

            foreach (Text txt in txts)
            {
                if (txt.font != this._currentFont)
                {
                    txt.font = this._currentFont;
                }
            }

            // This call inside the callback repeats the pass every 0.2 seconds indefinitely, and
            // each outside call starts another such loop.
            this.updateTextFonts();
        });
    }

}
