/*
 * ScriptableObject subclass with only an empty constructor and no fields.
 */
using UnityEngine;

public class BPVelrilixSettings : ScriptableObject
{
    public BPVelrilixSettings ()
    {
    }
}
