/*
 * Forwards log text and exceptions to the Unity Debug console, writing warnings at the ordinary
 * log level and errors and exceptions at error level.
 */
using System;
using UnityEngine;

public static class BPLog
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }

    public static void LogWarning(string text)
    {
        Debug.Log(text);
    }

    public static void LogError(string text)
    {
        Debug.LogError(text);
    }

    public static void LogException(Exception e, string reason = "n/a")
    {
        Debug.LogException(e);
    }
}
