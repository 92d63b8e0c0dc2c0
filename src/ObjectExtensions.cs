/*
 * Typed read helpers for string-keyed dictionaries. Each returns its fallback, or an empty
 * collection, when the dictionary is null or the key is missing or maps to null; otherwise it
 * converts the value's string form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public static class ObjectExtensions {

    /// <summary>
    /// A null dictionary logs a warning, while a missing key or a null value fails silently.
    /// </summary>
    private static bool IsKeyValid<TValue>(this Dictionary<string, TValue> dict, string key) {
        if (dict == null) {
            UnityEngine.Debug.LogWarning("Warning null dictionary when looking up key: " + key);
            return false;
        }

        if (!dict.ContainsKey(key))
            return false;
        if (dict[key] == null)
            return false;
       
        return true;
    }

    public static string AsString<TValue>(this Dictionary<string, TValue> dict, string key, string fallback) {
        if (!IsKeyValid(dict, key))
            return fallback;

        return dict[key].ToString();
    }

    /// <summary>
    /// Accepts true or false text first, then treats an integer 1 as true; for example, "1" gives
    /// true, while "0" or "yes" gives false.
    /// </summary>
    public static bool AsBool<TValue>(this Dictionary<string, TValue> dict, string key, bool fallback) {
        if (!IsKeyValid(dict, key))
            return fallback;

        string strval = dict[key].ToString();
        bool retval = false;
        if (!bool.TryParse(strval, out retval)) {
            int intVal = dict.AsInt(key, -1);
            if (intVal == 1) {
                retval = true;
            }
        }

        return retval;
    }

    /// <summary>
    /// A value that is not an integer logs a warning and yields 0, not the fallback.
    /// </summary>
    public static int AsInt<TValue>(this Dictionary<string, TValue> dict, string key, int fallback) {
        if (!IsKeyValid(dict, key))
            return fallback;
        
        int retVal = 0;
        if (!int.TryParse(dict[key].ToString(), out retVal))
        {
            UnityEngine.Debug.LogWarning("Error parsing data: " + key);
        }
        return retVal;
    }

    public static float AsFloat<TValue>(this Dictionary<string, TValue> dict, string key, float fallback) {
        if (!IsKeyValid(dict, key))
            return fallback;
        
        // Parsing uses the invariant culture, so "1.5" reads as 1.5 everywhere; text that is not a
        // number throws a FormatException.
        return Convert.ToSingle(Convert.ToString(dict[key], CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
    }

    public static List<object> AsList<TValue>(this Dictionary<string, TValue> dict, string key) {
        if (!IsKeyValid(dict, key))
            return new List<object>();
        
        // A value of another type yields null rather than an empty list.
        return dict[key] as List<object>;
    }

    public static Dictionary<string, object> AsDictionary<TValue>(this Dictionary<string, TValue> dict, string key) {
        if (!IsKeyValid(dict, key))
            return new Dictionary<string, object>();
        
        return dict[key] as Dictionary<string, object>;
    }

}
