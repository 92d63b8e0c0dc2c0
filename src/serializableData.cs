/*
 * Serializable version holder; IsCompatibleVersion accepts any version at or above the minimum,
 * e.g. 2.5 for a minimum of 2.
 */
using System;
[Serializable]
public class SerializableData
{
    public float version;

    public bool IsCompatibleVersion(int minVersion)
    {
        return version >= minVersion;
    }
}
