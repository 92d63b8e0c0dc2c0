/*
 * Holds theme data keyed by string, in a dictionary that starts empty.
 */
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using UnityEngine;

public class NDThemesStore : NetworkDataStore
{
    public Dictionary<string, ThemeData> themes = new Dictionary<string, ThemeData>();
}
