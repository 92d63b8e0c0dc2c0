using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.AssetBundles;

namespace Velrilix.Library.Audio
{
	/// <summary>
	/// Plays the game's sounds through AudioSources on one kept object, by category (each with
	/// its volume and mute setting; the mute is kept in PlayerPrefs for the next start). Sound
	/// events are looked up in its sound banks (none are added yet). Looping audio (music) has
	/// one source per category and can crossfade.
	/// </summary>
	public class VelrilixSoundController
	{
		private class Category
		{
			public float volume;
			public bool muted;
			public AudioSource loopingSource;
			public AudioSource fadingSource;
		}

		// PlayerPrefs key of a category's mute, followed by the category's number.
		private const string MutedPrefKeyPrefix = "velrilix_sound_muted_";

		private Dictionary<int, Category> m_categories = new Dictionary<int, Category>();
		private List<VelrilixSoundBank> m_soundBanks = new List<VelrilixSoundBank>();
		private List<KeyValuePair<int, AudioSource>> m_playing = new List<KeyValuePair<int, AudioSource>>();
		private VelrilixResourceManager m_resources;
		private GameObject m_audioObject;
		private float m_fadeDuration;
		private float m_fadeTime;

		public VelrilixSoundController(Dictionary<int, CategoryInitData> categories)
		{
			foreach (KeyValuePair<int, CategoryInitData> category in categories)
			{
				m_categories[category.Key] = new Category { volume = category.Value.m_fVolume, muted = PlayerPrefs.GetInt(MutedPrefKeyPrefix + category.Key, 0) > 0 };
			}
		}

		public virtual void Initialize(VelrilixResourceManager resourceLoader)
		{
			m_resources = resourceLoader;
			m_audioObject = new GameObject("VelrilixSoundController");
			Object.DontDestroyOnLoad(m_audioObject);
		}

		public virtual void LoadContent()
		{
		}

		/// <summary>
		/// Drops finished sounds and moves crossfades on.
		/// </summary>
		public virtual void Update(float deltaTime)
		{
			m_playing.RemoveAll(entry =>
			{
				if (entry.Value != null && entry.Value.isPlaying)
				{
					return false;
				}
				Object.Destroy(entry.Value);
				return true;
			});

			if (m_fadeDuration > 0f)
			{
				m_fadeTime = Mathf.Min(m_fadeTime + deltaTime, m_fadeDuration);
				float t = m_fadeTime / m_fadeDuration;
				foreach (Category category in m_categories.Values)
				{
					if (category.loopingSource != null)
					{
						category.loopingSource.volume = category.volume * t;
					}
					if (category.fadingSource != null)
					{
						category.fadingSource.volume = category.volume * (1f - t);
						if (t >= 1f)
						{
							Object.Destroy(category.fadingSource);
							category.fadingSource = null;
						}
					}
				}
				if (t >= 1f)
				{
					m_fadeDuration = 0f;
				}
			}
		}

		/// <summary>
		/// Plays the current sound of the named event of the sound banks; an unknown event plays nothing.
		/// </summary>
		public void FireSoundEvent(string soundEventName, int value, int category)
		{
			foreach (VelrilixSoundBank bank in m_soundBanks)
			{
				VelrilixSoundEvent soundEvent;
				if (bank.soundEvents.TryGetValue(soundEventName, out soundEvent))
				{
					VelrilixSound sound = soundEvent.currentSound;
					if (sound != null)
					{
						PlaySound(GetLocalizedAudioPath(sound), category, null);
					}
					return;
				}
			}
		}

		public void PlaySound(string resourcePath, int category, VelrilixSoundModifier modifier)
		{
			if (string.IsNullOrEmpty(resourcePath))
			{
				return;
			}
			m_resources.LoadAudioClip(resourcePath, (success, clip) =>
			{
				if (success)
				{
					PlaySound(clip, category, modifier);
				}
			});
		}

		public void PlaySound(AudioClip clip, int category, VelrilixSoundModifier modifier)
		{
			Category settings = GetCategory(category);
			AudioSource source = m_audioObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = settings.volume;
			source.mute = settings.muted;
			if (modifier != null)
			{
				modifier.Apply(source);
			}
			source.Play();
			m_playing.Add(new KeyValuePair<int, AudioSource>(category, source));
		}

		public void PlayRandomSound(List<string> resourcePaths, int category, VelrilixSoundModifier modifier)
		{
			if (resourcePaths != null && resourcePaths.Count > 0)
			{
				PlaySound(resourcePaths[Random.Range(0, resourcePaths.Count)], category, modifier);
			}
		}

		/// <summary>
		/// Plays the clip looping as the category's looping audio, in place of the one before;
		/// with crossfade the old one fades out while the new one fades in over fadeDuration.
		/// </summary>
		public void PlayLoopingAudioSource(string resourcePath, int category, bool crossfade, float fadeDuration)
		{
			m_resources.LoadAudioClip(resourcePath, (success, clip) =>
			{
				if (!success)
				{
					return;
				}

				Category settings = GetCategory(category);
				if (settings.fadingSource != null)
				{
					Object.Destroy(settings.fadingSource);
				}
				settings.fadingSource = settings.loopingSource;

				AudioSource source = m_audioObject.AddComponent<AudioSource>();
				source.clip = clip;
				source.loop = true;
				source.mute = settings.muted;
				settings.loopingSource = source;

				if (crossfade && fadeDuration > 0f)
				{
					source.volume = 0f;
					m_fadeDuration = fadeDuration;
					m_fadeTime = 0f;
				}
				else
				{
					source.volume = settings.volume;
					if (settings.fadingSource != null)
					{
						Object.Destroy(settings.fadingSource);
						settings.fadingSource = null;
					}
				}
				source.Play();
			});
		}

		/// <summary>
		/// Stops the sounds of the category playing the clip named by key (its resource path or
		/// clip name), the looping one included.
		/// </summary>
		public void StopAudio(string key, int category)
		{
			Category settings = GetCategory(category);
			foreach (KeyValuePair<int, AudioSource> entry in m_playing)
			{
				if (entry.Key == category && entry.Value != null && entry.Value.clip != null && key.EndsWith(entry.Value.clip.name))
				{
					entry.Value.Stop();
				}
			}
			if (settings.loopingSource != null && settings.loopingSource.clip != null && key.EndsWith(settings.loopingSource.clip.name))
			{
				settings.loopingSource.Stop();
			}
		}

		public void SetCategoryVolume(int category, float volume)
		{
			Category settings = GetCategory(category);
			settings.volume = volume;
			ForEachSource(category, source => source.volume = volume);
		}

		public bool CategoryMuted(int category)
		{
			return GetCategory(category).muted;
		}

		public void SetCategoryMuted(int category, bool muted)
		{
			GetCategory(category).muted = muted;
			PlayerPrefs.SetInt(MutedPrefKeyPrefix + category, muted ? 1 : 0);
			ForEachSource(category, source => source.mute = muted);
		}

		/// <summary>
		/// The clip path of a sound; localized sounds translate it in the derived controller.
		/// </summary>
		protected virtual string GetLocalizedAudioPath(VelrilixSound sound)
		{
			return (sound == null) ? string.Empty : sound.audioPath;
		}

		private Category GetCategory(int category)
		{
			Category settings;
			if (!m_categories.TryGetValue(category, out settings))
			{
				settings = new Category { volume = 1f };
				m_categories[category] = settings;
			}
			return settings;
		}

		private void ForEachSource(int category, System.Action<AudioSource> action)
		{
			foreach (KeyValuePair<int, AudioSource> entry in m_playing)
			{
				if (entry.Key == category && entry.Value != null)
				{
					action(entry.Value);
				}
			}
			Category settings = GetCategory(category);
			if (settings.loopingSource != null)
			{
				action(settings.loopingSource);
			}
		}
	}
}
