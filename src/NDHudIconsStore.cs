/*
 * Keeps the HUD icon entries from network data and filters them down to the ones whose IsActive
 * check passes at the moment of the call.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.NetworkData;

public class NDHudIconsStore : NetworkDataStore
{
    public List<HudIconData> hudIcons = new List<HudIconData>();

    public NDHudIconsStore()
    {
    }

    public List<HudIconData> GetActiveHudIcons()
    {
        // A new list is built on every call, keeping the order of hudIcons and leaving the stored
        // list untouched.
        var activeHudIcons = new List<HudIconData>();
        foreach (HudIconData data in hudIcons)
        {
            if (data.IsActive())
            {
                activeHudIcons.Add( data );
            }
        }
        return activeHudIcons;
    }
}
