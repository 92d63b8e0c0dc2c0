/*
 * Fills both fields from the JSON asset the first time the class is touched; LoadFromDisk reads
 * the asset again.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;

/// <summary>
/// Build settings: the version and the store platform, read from Resources/VelrilixSettings.json.
/// </summary>
public static class VelrilixSettings
{
    public static string BuildVersion;
    public static bool BuildPlatformAmazon;

    static VelrilixSettings()
    {
        LoadFromDisk();
    }

    public static void LoadFromDisk()
    {
        // A missing asset or key throws here.
        Dictionary<string, object> settings = JSONHelper.ParseLegacy(Resources.Load<TextAsset>("VelrilixSettings").text) as Dictionary<string, object>;
        BuildVersion = (string)settings["BuildVersion"];
        BuildPlatformAmazon = (bool)settings["BuildPlatformAmazon"];
    }
}
