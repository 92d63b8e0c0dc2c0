using UnityEngine;

/// <summary>
/// Static class for building string constants
/// that are commonly referred to and need to have no
/// typo's.
/// </summary>
public static class BPConstants
{
    /// <summary>
    /// These strings are compared exactly wherever they are used, so changing a value breaks every
    /// matching key.
    /// </summary>
    public const string GRACEFUL_QUIT = "GracefulQuit";
    public const string FOCUS_STAGE = "FOCUS_STAGE";
} 
