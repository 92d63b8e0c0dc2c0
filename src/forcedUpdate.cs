/*
 * Reads the update-available response header and decides whether the app should offer an update.
 * The constructor splits the header into a target version, an update type, an app URL and any
 * feature strings. IsUpdateAvailable compares the target version with the running build, and
 * OpenUpdate opens the stored URL.
 */
using System;
using Velrilix.Core;
using System.Collections.Generic;
using UnityEngine;

public class ForcedUpdate
{
    private string updateHeader;

    public ForcedUpdate(Dictionary<string, string> headers)
    {
        // A null header dictionary or a missing key leaves updateHeader null, so no fields are set
        // and no update is reported.
        if (headers != null) headers.TryGetValue("VELRILIX-UPDATE-AVAILABLE", out updateHeader);

        if (IsHeaderNotNull())
        {
            // Needs at least three semicolon-separated parts, or the indexing throws. For example,
            // "2.3.1; hard; store-link; a; b" gives version 2.3.1, type hard, URL store-link, and
            // features " a" and " b", which keep their leading spaces because features are not
            // trimmed.
            string[] splittedHeader = updateHeader.Split(';');
            toVersion = splittedHeader[0].Trim(' ');
            updateType = splittedHeader[1].Trim(' ');
            appUrl = splittedHeader[2].Trim(' ');
            features = new string[splittedHeader.Length - 3];
            for (int i = 3; i < splittedHeader.Length; ++i)
                features[i - 3] = splittedHeader[i];
        }
    }

    public string toVersion { get; set; }
    public string updateType { get; set; }
    public string appUrl { get; set; }
    public string[] features { get; set; }

    private long ConvertVersionToInt(string stringVersion)
    {
        string[] strVer;
        // Expects three dot-separated integers; 2.3.1 becomes 2×100000000 + 3×10000 + 1 =
        // 200030001, so major, minor and patch compare in that order.
        strVer = stringVersion.Split('.');
        
        //shifting the digits of higher order with 0s depending on its arity (Major, Minor, Patch).
        long feature = Convert.ToInt64(strVer[0]) * 100000000 + Convert.ToInt64(strVer[1]) * 10000 + Convert.ToInt64(strVer[2]);
        return feature;
    }

    public bool IsToVersionGreater()
    {
        if (toVersion == null) return false;
        var currentVersion = ConvertVersionToInt(VelrilixSettings.BuildVersion);
        var remoteVersion = ConvertVersionToInt(toVersion);
        return currentVersion < remoteVersion;
    }

    private bool IsHeaderNotNull()
    {
        return updateHeader != null;
    }

    public bool IsUpdateAvailable()
    {
        return IsHeaderNotNull() && IsToVersionGreater();
    }

    public void OpenUpdate()
    {
        Application.OpenURL(appUrl);
    }

    private void Print()
    {
        Debug.Log("-------------------------------");
        Debug.Log("----------ForceUpdate----------");
        Debug.Log("toVersion: " + toVersion);
        Debug.Log("updateType: " + updateType);
        Debug.Log("appUrl: " + appUrl);
        Debug.Log("updateHeader: " + updateHeader);
        for (int i = 0; i < features.Length; i++)
        {
            Debug.Log("features[" + i + "]: " + features[i]);
        }
        Debug.Log("-------------------------------");
    }
}
