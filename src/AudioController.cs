/*
 * Loads the game's music and effect clips from Resources when Initialize runs, and plays them
 * through two sources: a looping background source and an effect source. Music and effect loudness
 * are set as exposed AudioMixer parameters and mirrored into PreferenceManager, so
 * RestoreFromPreference can reapply them later. Effect playback is gated by the stored effect
 * switch. The correct and incorrect result sounds lower the music for the clip's length and then
 * restore it. Map fighting sounds are spread over time by giving each current fighting a random
 * delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using RSG;

public class AudioController : Singleton<AudioController>
{

	#region Path constant

	private const string PATH_FIGHTING = "Audios/Rooms/Fighting/";
	private const string PATH_MAP = "Audios/Map/";
	private const string PATH_MAIN_MENU = "Audios/MainMenu/";

	#endregion



	#region Constants

	private const float MAP_FIGHTING_SOUND_REMAIN_TIME = 2f;
	private const int MAX_FIGHTING_SOUND_NUMBER = 6;

	#endregion



	#region Settable Variables

	public AudioMixer audioMixer;

	public AudioSource audioSourceBgMusic;
	public AudioSource audioSourceEffect;

	#endregion



	#region Gettable Variables
	private AudioClip clipMapBg;
	private AudioClip clipMainMenu;

	/// <summary>
	/// Mixer values run from VOLUME_MIN to VOLUME_MAX. VOLUME_WHEN_BACKGROUND is the offset added
	/// to the music while a result effect plays.
	/// </summary>
	public const float VOLUME_MAX = 0f;
	public const float VOLUME_MIN = -80f;
	public const float VOLUME_WHEN_BACKGROUND = -20;

	private AudioClip clipFightingBg;
	private AudioClip clipCorrectSound;
	private AudioClip clipIncorrectSound;

	/// <summary>
	/// Starts empty, so the length guards in the map fighting methods return early until Initialize
	/// fills it.
	/// </summary>
	private AudioClip[] clipMapFightingSounds = new AudioClip[] { };

	#endregion



	#region Local Method

	/// <summary>
	/// Resources.Load gives null for a missing asset, and "as AudioClip" turns a wrong type into
	/// null. That is why each play method checks its clip for null.
	/// </summary>
	protected override void Initialize()
	{
		clipMapBg = Resources.Load(PATH_MAP+"MapBg") as AudioClip;
		clipMainMenu = Resources.Load(PATH_MAIN_MENU+"MainMenu") as AudioClip;
		clipFightingBg = Resources.Load(PATH_FIGHTING+"Fighting") as AudioClip;

		clipCorrectSound = Resources.Load(PATH_FIGHTING+"ResultCorrect") as AudioClip;
		clipIncorrectSound = Resources.Load(PATH_FIGHTING+"ResultInCorrect") as AudioClip;

		clipMapFightingSounds = new AudioClip[]{
			Resources.Load(PATH_MAP+"SlashCombo") as AudioClip,
			Resources.Load(PATH_MAP+"SlashCombo2") as AudioClip,
			Resources.Load(PATH_MAP+"SlashCombo3") as AudioClip,
			Resources.Load(PATH_MAP+"SlashCombo4") as AudioClip,
			Resources.Load(PATH_MAP+"SlashCombo5") as AudioClip
		};
	}

	/// <summary>
	/// Volume is applied first. SwitchEffectSound then sets the effect parameter from the stored
	/// switch, overriding whatever SetMusicVolume wrote to it.
	/// </summary>
	public void RestoreFromPreference()
	{
		// Volume
		SetMusicVolume(PreferenceManager.AudioVolumeMusic);

		// Effect Sound
		SwitchEffectSound(PreferenceManager.AudioEffectSound);
	}
	#region Volume

	public void SetMusicVolume(float volume)
	{
		// Out-of-range input is reset to full volume rather than clamped, e.g. -90 or 5 both
		// become 0.
		if (volume < VOLUME_MIN || volume > VOLUME_MAX)
		{
			volume = VOLUME_MAX;
		}

		// Ambient Sound
		audioMixer.SetFloat("MusicVolume", volume);

		// Effect Sound
		if (PreferenceManager.AudioEffectSound)
		{
			// The effect parameter follows the music level only while effects are on. When they
			// are off it stays at VOLUME_MIN.
			audioMixer.SetFloat("EffectSoundVolume", volume);
		}

		// Stored as an int, so -12.7 is saved as -12, and GetMusicVolume returns that truncated
		// value.
		PreferenceManager.AudioVolumeMusic = (int)volume;
	}

	public float GetMusicVolume()
	{
		return PreferenceManager.AudioVolumeMusic;
	}

	#endregion

	#region Effect Sound

	public void SwitchEffectSound(bool isOn)
	{
		// When switched back on, effects take the stored music level, so both parameters share one
		// setting.
		audioMixer.SetFloat("EffectSoundVolume", isOn ? PreferenceManager.AudioVolumeMusic : VOLUME_MIN);
		PreferenceManager.AudioEffectSound = isOn;
	}

	public bool EffectSoundEnable()
	{
		return PreferenceManager.AudioEffectSound;
	}

	#endregion

	#region Bg Music

	public void PlayMapBgMusic()
	{
		if (clipMapBg == null)
		{
			return;
		}
		PlayLoopAudio(clipMapBg);
	}

	public void PlayMainMenuBgMusic()
	{
		if (clipMainMenu == null)
		{
			return;
		}
		PlayLoopAudio(clipMainMenu);
	}

	public void PlayFightingBgMusic()
	{
		if (clipFightingBg == null)
		{
			return;
		}
		PlayLoopAudio(clipFightingBg);
	}

	public void StopBgMusic()
	{
		if (audioSourceBgMusic.isPlaying)
		{
			audioSourceBgMusic.Stop();
		}
	}

	#endregion

	#region Other Sound

	public void PlayFightingCorrectSound()
	{
		if (clipCorrectSound == null)
		{
			return;
		}
		MuteBgMusicAndPlayEffectSound(clipCorrectSound);
	}


	public void PlayFightingInCorrectSound()
	{
		if (clipIncorrectSound == null)
		{
			return;
		}

		MuteBgMusicAndPlayEffectSound(clipIncorrectSound);
	}

	public void PlayMapFightingSound(float completeInseconds = 1f)
	{
		if (clipMapFightingSounds == null || clipMapFightingSounds.Length == 0)
		{
			return;
		}
		List<Fighting> fightings = HexagonManager.Instance.CurrentBlock.GetCurrentFighting();
		float delay = 0f;
		if (fightings != null && fightings.Count > 0)
		{
			foreach (Fighting fighting in fightings)
			{
				TimerUtil.Instance.WaitFor(delay).Then(
					() =>
					{
						fighting.PlayFightingSound();
					});
				// Each wait starts from this call, not from the previous sound. The first fighting
				// plays at once and every later one at its own random offset, independent of the
				// others.
				delay = CommonUtil.GetRandomPositiveFloat(completeInseconds);

			}
		}
	}

	public void PlayMapFightingSoundOnce()
	{
		if (clipMapFightingSounds == null || clipMapFightingSounds.Length == 0)
		{
			return;
		}
		PlaySoundRandomly(clipMapFightingSounds);
	}

	#endregion

	#region AudioSource

	private void PlayLoopAudio(AudioClip audioClip)
	{
		if (audioClip == null)
		{
			return;
		}
		audioSourceBgMusic.clip = audioClip;
		audioSourceBgMusic.loop = true;
		// Assigning a new clip and calling Play restarts the background source, so new music
		// replaces the old rather than layering over it.
		audioSourceBgMusic.Play();
	}

	private void MuteBgMusicAndPlayEffectSound(AudioClip audioClip)
	{
		if (!EffectSoundEnable())
		{
			return;
		}
		if (audioClip == null)
		{
			return;
		}

		// Starting from a resolved promise runs the lower, play and restore steps as one chain.
		// The restore waits until the timer for the clip's length resolves.
		Promise.Resolved().
				Then(
					() =>
					{
						// Music at VOLUME_MIN is left silent. Otherwise it drops by 20, e.g. -10
						// becomes -30 while the clip plays.
						if (PreferenceManager.AudioVolumeMusic != VOLUME_MIN) {
							audioMixer.SetFloat("MusicVolume", PreferenceManager.AudioVolumeMusic + VOLUME_WHEN_BACKGROUND);
						}

						audioSourceEffect.clip = audioClip;
						audioSourceEffect.loop = false;
						audioSourceEffect.Play();

						return TimerUtil.Instance.WaitFor(audioClip.length);
					}).
				Then(
					() =>
					{
						// Restores from the stored preference, so a volume change made during the
						// clip is the one applied afterwards.
						audioMixer.SetFloat("MusicVolume", PreferenceManager.AudioVolumeMusic);
					});
	}

	private void PlaySoundEffect(AudioClip audioClip)
	{
		if (!EffectSoundEnable())
		{
			return;
		}
		if (audioClip == null)
		{
			return;
		}
		// PlayOneShot plays without replacing the source's clip, so several map sounds can
		// overlap.
		audioSourceEffect.PlayOneShot(audioClip);
	}

	private void PlaySoundRandomly(AudioClip[] audioClips)
	{
		// Random.Range with int arguments excludes the upper bound, giving an index from 0 to
		// Length-1. An empty array would throw, which the callers' length checks prevent.
		PlaySoundEffect(audioClips[UnityEngine.Random.Range(0, audioClips.Length)]);
	}
		
	#endregion

	#endregion
}
