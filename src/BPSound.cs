/*
 * Adapts the framework sound controller to the game's SoundCategory enum and player settings.
 * Categories are cast to int for the base calls. SFX events and background music are dropped when
 * the player has disabled them, and keys for stopping audio are prefixed with the sound bank name.
 */
using System.Collections.Generic;
using Velrilix.Library.Audio;
using UnityEngine;
using Velrilix.Library.AssetBundles;
using Velrilix.Framework.Casual;

public class BPSound : VelrilixSoundController
{
    /// <summary>
    /// Path of the last music track started. SetBackgroundMusic compares against it so the same
    /// track is not restarted.
    /// </summary>
    public string m_currentMusicPath = null;

    /// <summary>
    /// Registers exactly three categories (SFX, Music and Visual), all with the same init values.
    /// </summary>
    public BPSound()
            :base (new Dictionary<int, CategoryInitData>{{(int)SoundCategory.SFX, 
                                                        new CategoryInitData(1.0f, 128)},
                                                        {(int)SoundCategory.Music,
                                                        new CategoryInitData(1.0f, 128)},
                                                        {(int)SoundCategory.Visual, 
                                                        new CategoryInitData(1.0f, 128)}
        })
    {
    }

    public override void Initialize(VelrilixResourceManager resourceLoader)
    {
        base.Initialize(resourceLoader);
    }

    public void FireSoundEvent(BPSoundEvents.EventKey eventKey, int value = -1, SoundCategory category = SoundCategory.SFX)
    {
        // Only SFX is gated by SoundEnabled; Music and Visual events fire regardless.
        if (category == SoundCategory.SFX && 
            !BingoPop.Get().BingoEnvironment.SoundEnabled)
        {
            return;
        }

        // The enum member's name becomes the event key.
        FireSoundEvent(eventKey.ToString(), value, (int)category);
    }

    public void StopAudio(string key, SoundBank soundBankKey, SoundCategory category = SoundCategory.SFX)
    {
        string audioKey = GetSoundKey(key, soundBankKey);
		base.StopAudio(audioKey, (int) category);
    }

    private string GetSoundKey(string key, SoundBank soundBankKey)
    {
        // Joins bank and key with an underscore. For example, bank X and key "win" give "X_win".
        return soundBankKey + "_" + key;
    }

    [System.Obsolete]
    public void PlayRandomSound(List<string> resourcePaths, SoundCategory category = SoundCategory.SFX, VelrilixSoundModifier randomizer = null)
    {
        base.PlayRandomSound(resourcePaths, (int)category, randomizer);
    }

    [System.Obsolete]
    public void PlaySound(string resourcePath, SoundCategory category = SoundCategory.SFX, VelrilixSoundModifier randomizer = null)
    {
        base.PlaySound(resourcePath, (int)category, randomizer);
    }

    [System.Obsolete]
    public void PlaySound(AudioClip clip, SoundCategory category = SoundCategory.SFX, VelrilixSoundModifier randomizer = null)
    {
        base.PlaySound(clip, (int)category, randomizer);
    }

    public void SetBackgroundMusic(string resourcePath, bool crossfade, float fadeDuration)
    {
        // When music is disabled, m_currentMusicPath is not updated. Once music is enabled again,
        // the same path will still play.
        if (!BingoPop.Get().BingoEnvironment.MusicEnabled)
        {
            return;
        }

		// Repeating the current path returns early, so the track continues without a restart or
		// crossfade.
		if (resourcePath == m_currentMusicPath)
		{
			return;
		}

        m_currentMusicPath = resourcePath;
        PlayLoopingAudioSource(resourcePath, (int)SoundCategory.Music, crossfade, fadeDuration);
    }

    public void SetCategoryVolume(SoundCategory category, float volume)
    {
        base.SetCategoryVolume((int)category, volume);
    }

    public bool CategoryMuted(SoundCategory category)
    {
        return base.CategoryMuted((int)category);
    }

    public void SetCategoryMuted(SoundCategory category, bool muted)
    {
        base.SetCategoryMuted((int)category, muted);
    }

	protected override string GetLocalizedAudioPath(VelrilixSound sound)
	{
		// A missing sound or path yields an empty string instead of a lookup.
		if (sound == null || sound.audioPath == null)
		{
			return string.Empty;
		}

        if (!sound.localized)
        {
            return sound.audioPath;
        }

		// For localized sounds, the stored audio path acts as a translation key.
		return CasualGame.Get().m_localization.TranslateString(sound.audioPath, string.Empty);
	}
}
