using System;

/// <summary>
/// String helpers for resource paths and reference data fields.
/// </summary>
public static class StringExtensions
{
	// "Sounds/daub.wav" -> "Sounds/daub": Resources.Load takes paths without an extension.
	public static string RemoveFileExtension(this string path)
	{
		int dot = path.LastIndexOf('.');
		if (dot < 0 || dot < path.LastIndexOf('/'))
		{
			return path;
		}
		return path.Substring(0, dot);
	}

	// The enum value named by the string (case ignored), or defaultValue when it names none.
	public static T ToEnum<T>(this string value, T defaultValue) where T : struct
	{
		T result;
		if (string.IsNullOrEmpty(value) || !Enum.TryParse<T>(value, true, out result))
		{
			return defaultValue;
		}
		return result;
	}
}
