using System.Globalization;
using UnityEngine;

public static class ColorHelper
{
	/// <summary>
	/// The colour of a hex string "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
	/// </summary>
	public static Color HexToRGB(string hex)
	{
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = (hex.Length >= 8) ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color32(r, g, b, a);
	}
}
