/*
 * Drives the sound settings tab: a music volume slider, an effect sound toggle shown as a
 * two-position scrollbar, three language buttons, and buttons that switch to the other settings
 * tabs. The slider uses a piecewise scale, so its low part covers only a small volume range, and
 * two conversion methods map between slider value and AudioController volume. A language button is
 * marked at once, then marked again from the result of applying the language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using System;
using Valderix;
using Valderix.AnalyticsEvents;

public class GameSetting : MonoBehaviour {

	public RectTransform barFrame;
	public RectTransform volumeKnob;
	public RectTransform soundKnob;
  public Button btnSwitchSound;
	public Slider volumeSlider;
	public Scrollbar soundScroll;

	public Button btnPasswordTab;
	public Button btnAccountTab;

	public GameObject btnEN;
	public GameObject btnZhTW;
	public GameObject btnZhCN;

	public Sprite button;
	public Sprite buttonPressed;
	public Color normal;
	public Color pressed;
	private float _volume;
	private float _interval;
	private float _oldBarValue;

	public float volumeGap = 0.4f;
	public float barValueGap = 0.1f;

    public SettingPanel setting;

    void Start()
    {
		// Both knobs are square, sized to 21% of the bar frame's width.
		volumeKnob.sizeDelta = new Vector2(barFrame.rect.width * 0.21f, barFrame.rect.width * 0.21f);
        soundKnob.sizeDelta = new Vector2(barFrame.rect.width * 0.21f, barFrame.rect.width * 0.21f);

		_volume = Singleton<AudioController>.Instance.GetMusicVolume();
        // _interval must be set before the volume is converted to a slider value below.
        _interval = 80f;
        // The scrollbar shows off (0) when effect sound is disabled or music is at its minimum.
        soundScroll.value = (!Singleton<AudioController>.Instance.EffectSoundEnable() || _volume == AudioController.VOLUME_MIN ? 0 : 1);
        volumeSlider.value = ConvertVolumeToValue(_volume);

        btnSwitchSound.onClick.AddListener(() => {
            ToggleEffectSound();
        });

        btnPasswordTab.onClick.AddListener(() =>
        {
            Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ClickPanelPassword());
            setting.changeToPanel(SettingPanel.Tabs.password);
        });
		btnAccountTab.onClick.AddListener(() =>
        {
            Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.ClickPanelLanguage());
            setting.changeToPanel(SettingPanel.Tabs.account);
        });

        volumeSlider.onValueChanged.AddListener(UpdateVolume);
		ChangeLanguageClicked(btnEN);
		ChangeLanguageClicked(btnZhTW);
		ChangeLanguageClicked(btnZhCN);
    }

	public void SetLanguageChecked(string langcode = null)
    {
		// Null falls back to the current localization language; all buttons are reset to normal
		// before one is marked, so an unknown code leaves none marked.
		if (langcode == null)
        {
			langcode = LocalizationManager.CurrentLanguageCode;
        };
		btnEN.GetComponent<Image>().sprite = button;
		btnZhCN.GetComponent<Image>().sprite = button;
		btnZhTW.GetComponent<Image>().sprite = button;
		btnEN.GetComponentInChildren<Text>().color = normal;
		btnZhCN.GetComponentInChildren<Text>().color = normal;
		btnZhTW.GetComponentInChildren<Text>().color = normal;
		if (langcode == "en")
        {
			btnEN.GetComponent<Image>().sprite = buttonPressed;
			btnEN.GetComponentInChildren<Text>().color = pressed;
        } else if (langcode == "zh-TW")
        {
			btnZhTW.GetComponent<Image>().sprite = buttonPressed;
			btnZhTW.GetComponentInChildren<Text>().color = pressed;
        } else if (langcode == "zh-CN")
        {
			btnZhCN.GetComponent<Image>().sprite = buttonPressed;
			btnZhCN.GetComponentInChildren<Text>().color = pressed;
		};
    }

	void OnEnable()
    {
		SetLanguageChecked(LocalizationManager.CurrentLanguageCode);
	}

	private void ChangeLanguageClicked(GameObject go)
    {
		go.GetComponent<Button>().onClick.AddListener(() =>
		{
			// The tapped button is marked at once, then marked again with the locale the apply
			// promise returns, or with the current language if it fails.
			ChangeLanguage changeLanguage = go.GetComponent<ChangeLanguage>();
			var code = LocalizationManager.GetLanguageCode(changeLanguage._Language);
			SetLanguageChecked(code);
			Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.SelectLanguage(code));
			changeLanguage.ApplyLanguage()
				.Then((locale) =>
				{
					SetLanguageChecked(locale);
				})
				.Catch((err) =>
				{
					SetLanguageChecked(LocalizationManager.CurrentLanguageCode);
				});
		});
	}

	private void ToggleEffectSound() {
    // Effect sound cannot be toggled while music volume is at its minimum.
    if (Singleton<AudioController>.Instance.GetMusicVolume() == AudioController.VOLUME_MIN)
    {
      return;
    }
		Singleton<AudioController>.Instance.SwitchEffectSound(!Singleton<AudioController>.Instance.EffectSoundEnable());
    var toggle = Singleton<AudioController>.Instance.EffectSoundEnable();
    soundScroll.value = (!toggle ? 0 : 1);
    if (toggle)
    {
      Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.TurnSoundOn());
    } else
    {
      Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.TurnSoundOff());
    }
	}

	private float GetBarVolume()
    {        
		_interval = 80f;
		var bgValue = Math.Abs(_volume - AudioController.VOLUME_MIN) / _interval;
		return bgValue        ;
    }
    private void UpdateVolume(float value)
    {
		var volume = ConvertValueToVloume(value);
		Singleton<AudioController>.Instance.SetMusicVolume(volume);
        // A zero slider value forces the effect indicator off; otherwise it is shown on only if
        // effect sound is enabled.
        if (value == 0)
        {
          Singleton<AnalyticsManager>.Instance.Log(SettingsEvents.TurnVolumeSilent());
          soundScroll.value = 0;
        } else if (value != 0 && Singleton<AudioController>.Instance.EffectSoundEnable())
        {
          soundScroll.value = 1;
        }
	}




	/// <summary>
	/// Piecewise linear: the first volumeGap share of the 80-step range maps onto the first
	/// barValueGap of the slider, the rest onto the remainder. With the field defaults the border
	/// is 32, so 16 above minimum gives 0.05 and 56 gives 0.1 + 24/48 * 0.9 = 0.55.
	/// </summary>
	private float ConvertVolumeToValue(float volume)
    {
		var total = volume - AudioController.VOLUME_MIN;
		var border = _interval * volumeGap;
		if (total < border)
        {
			return total / border * barValueGap;
		}
		var remain = total - border;
		return barValueGap + remain / (_interval - border) * (1f - barValueGap);
    }

	/// <summary>
	/// Inverse of ConvertVolumeToValue: 0.55 gives 0.45 / 0.9 * 48 + 32 = 56 above minimum.
	/// </summary>
	private float ConvertValueToVloume(float value)
    {
		var border = _interval * volumeGap;
		if (value < barValueGap)
        {
			var volume = value / barValueGap * border;
			return AudioController.VOLUME_MIN + volume;
        } 
		var remain = value - barValueGap;
		var volume2 = remain / (1f - barValueGap) * (_interval - border) + border;
		return AudioController.VOLUME_MIN + volume2;

	}

}
