/*
 * Describes how a daub mark looks and sounds: two sprite paths stored under the standard and
 * powerup keys, a prefab path, a color, a random rotation amount and a list of sound resource
 * paths. The constructor fills in defaults for anything not given. Clone copies a style with its
 * own collections, and the getters read the paths and pick a sound at random.
 */
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using UnityEngine;

public class DauberStyle
{
    public static string standard_image_key = "standard_image";
    public static string powerup_image_key = "powerup_image";
    const string DauberAudioPath = "Audio/Game/Daubers/";
    /// <summary>
    /// Fallback sound paths, used when the constructor gets no sounds; they already carry the audio
    /// folder prefix.
    /// </summary>
    static List<string> DauberClassicSounds = new List<string>
    {
        DauberAudioPath + "daubSelect1",
        DauberAudioPath + "daubSelect2",
        DauberAudioPath + "daubSelect3",
        DauberAudioPath + "daubSelect4"
    };

    public float m_RandomRotation;
    public Dictionary<string, string> m_DauberImagePaths = new Dictionary<string, string>();
    public string m_DauberPrefab = "Prefabs/Daubs/dauberView";

    public List<string> m_DauberSounds = new List<string>();
    public Color m_DauberColor = Color.white;

    public bool IsVisible = true;

    /// <summary>
    /// Empty strings, or a null or empty sound list, select the classic defaults. Each given sound
    /// name has its extension removed and the audio folder prepended, so callers pass bare file
    /// names.
    /// </summary>
    public DauberStyle(string imagePath = "", List<string> sounds = null, string powerupImagePath = "")
    {
        // Use default if it was not configured.
        string standardImagePath = "Assets/Bundles/Auto/Sprites/Daubs/dauberClassic.png";
        if (!string.IsNullOrEmpty(imagePath))
        {
            standardImagePath = imagePath;
        }
        m_DauberImagePaths.Add(standard_image_key, standardImagePath);
        string powerupPath = "Assets/Bundles/Auto/Sprites/Daubs/dauberClassicFree.png";
        if (!string.IsNullOrEmpty(powerupImagePath))
        {
            powerupPath = powerupImagePath;
        }
        m_DauberImagePaths.Add(powerup_image_key, powerupPath);

        m_RandomRotation = 10f;

        if (sounds != null && sounds.Count > 0)
        {
            m_DauberSounds = new List<string>();
            foreach (string sound in sounds)
            {
                m_DauberSounds.Add(DauberAudioPath + sound.RemoveFileExtension());
            }
        }
        else
        {
            m_DauberSounds.AddRange(DauberClassicSounds);
        }
    }

    /// <summary>
    /// The initializer runs after the parameterless constructor has filled in defaults, then
    /// replaces the dictionary and the list with copies, so changes to the clone's collections
    /// leave this style untouched.
    /// </summary>
    public DauberStyle Clone()
    {
        return new DauberStyle
        {
            m_RandomRotation = this.m_RandomRotation,
            m_DauberImagePaths = new Dictionary<string, string>(this.m_DauberImagePaths),
            m_DauberPrefab = this.m_DauberPrefab,
            m_DauberSounds = new List<string>(this.m_DauberSounds),
            m_DauberColor = this.m_DauberColor
        };
    }

    /// <summary>
    /// The constructor always adds this key, so the bare dauberClassic fallback is returned only
    /// when the dictionary has been replaced by one that lacks the key.
    /// </summary>
    public string GetStandardImagePath()
    {
        if (this.m_DauberImagePaths.ContainsKey(standard_image_key))
        {
            return this.m_DauberImagePaths[standard_image_key];
        }

        return "dauberClassic";
    }

    public string GetPowerupImagePath()
    {
        if (this.m_DauberImagePaths.ContainsKey(powerup_image_key))
        {
            return this.m_DauberImagePaths[powerup_image_key];
        }

        return "dauberClassic";
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1 can
    /// be returned. The constructor leaves at least one sound, but a list emptied later would throw
    /// here.
    /// </summary>
    public string GetRandomSound()
    {
        return this.m_DauberSounds[UnityEngine.Random.Range(0, this.m_DauberSounds.Count)];
    }
}
