/*
 * Named text and UI colours held as static Color values, plus a dictionary from each BPColors
 * value to its Color. GetColorByName looks a value up and falls back to opaque white, with a log
 * message, when there is no entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BPColor
{
    public enum BPColors
    {
		None,
		RedOutline,
		BlueOutline,
		GreenOutline,
		BrownOutline,
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Pink,
        Grey,
        YellowHighlight,
		BlackTranslucent,
		Black,
		White,
		Brown,
		DarkGold,
		DarkSilver,
		DarkBronze,
		DarkRed,
		Beige,
		/// <summary>
		/// ColorCount and NoColorOverride have no dictionary entry, so looking either of them up
		/// logs a message and yields white.
		/// </summary>
		ColorCount,
		/// <summary>
		/// Leaves the colour a text already has.
		/// </summary>
		NoColorOverride
    }
    
	//OUTLINES
	public static Color RedOutline = new Color(0.501960814f, 0.019607844f, 0, 1.0f);
	public static Color BlueOutline = new Color(0f, 0.215686277f, 0.454901963f, 1.0f);
	public static Color GreenOutline = new Color (0.105882354f, 0.329411775f, 0, 1.0f);
	public static Color BrownOutline = new Color (0.321568638f, 0.211764708f, 0.125490203f, 1.0f);

	//NORMAL
	public static Color Red = new Color(0.831372559f, 0.125490203f, 0f, 1.0f);
	public static Color Orange = new Color(0.976470590f, 0.541176498f, 0.0509803928f, 1.0f);
	public static Color Yellow = new Color(0.882352948f, 0.823529422f, 0.156862751f, 1.0f);
	public static Color Green = new Color(0.247058824f, 0.623529434f, 0, 1.0f);
	public static Color Blue = new Color(0.262745112f, 0.733333349f, 0.917647064f, 1.0f);
	public static Color Pink = new Color(0.866666675f, 0.200000003f, 0.670588255f, 1.0f);
	public static Color Grey = new Color(0.560784340f, 0.560784340f, 0.698039234f, 1.0f);

	/// <summary>
	/// Black at 40% alpha; it is the only colour field here whose alpha is below 1.
	/// </summary>
	public static Color BlackTranslucent = new Color(0f, 0f, 0f, 0.4f);

	//HIGHLIGHTS
	public static Color YellowHighlight = new Color(1f, 0.9647059f, 0.7294118f, 1.0f);

	//POOL
	public static Color Brown = new Color(0.419607848f, 0.180392161f, 0.0235294122f, 1.0f);
	public static Color DarkGold = new Color(0.580392182f, 0.360784322f, 0.00784313772f, 1.0f);
	public static Color DarkSilver = new Color (0.450980395f, 0.450980395f, 0.450980395f, 1.0f);
	public static Color DarkBronze = new Color (0.635294139f, 0.286274523f, 0f, 1.0f);
	public static Color DarkRed = new Color (0.411764711f, 0.0549019612f, 0.0117647061f, 1.0f);
	/// <summary>
	/// 1e0f is exponent notation for 1.0, so Beige is fully opaque like the others.
	/// </summary>
	public static Color Beige = new Color(0.992156863f, 0.819607854f, 0.619607866f, 1e0f);

	/// <summary>
	/// Keys are typed as System.Enum, so BPColors values are boxed. Lookups still match, because
	/// enum equality compares both type and value, but a value of a different enum type with the
	/// same number would miss. The fields above are initialized first and copied in as structs, so
	/// reassigning a field such as BPColor.Red later leaves its entry unchanged. None maps to
	/// Color.clear, which is fully transparent.
	/// </summary>
	public static Dictionary<System.Enum, Color> BPColorsDictionary = new Dictionary<System.Enum, Color> () 
							{
								{BPColors.None,				Color.clear},
								{BPColors.BlackTranslucent,	BlackTranslucent},
								{BPColors.Black,			Color.black},
								{BPColors.White,			Color.white},

								{BPColors.RedOutline,		RedOutline},
								{BPColors.BlueOutline,		BlueOutline},
								{BPColors.GreenOutline,		GreenOutline},
								{BPColors.BrownOutline,		BrownOutline},

								{BPColors.Red,				Red},
								{BPColors.Orange,			Orange},
								{BPColors.Yellow,			Yellow},
								{BPColors.Green,			Green},
								{BPColors.Blue,				Blue},
								{BPColors.Pink,				Pink},
								{BPColors.Grey, 			Grey},

								{BPColors.YellowHighlight,	YellowHighlight},

								{BPColors.Brown,			Brown},
								{BPColors.DarkGold,			DarkGold},
								{BPColors.DarkSilver,		DarkSilver},
								{BPColors.DarkBronze,		DarkBronze},
								{BPColors.DarkRed,			DarkRed},
								{BPColors.Beige,			Beige}
							};

	/// <summary>
	/// The Color comes back by value, so changing the result never alters a stored entry.
	/// </summary>
	public static Color GetColorByName(BPColors color)
	{
		if (BPColorsDictionary.ContainsKey(color)) {
			return BPColorsDictionary[color];
		}
		Debug.Log(string.Format("Oops! The BPColor {0} you tried to set does not exist.", color.ToString()));
		// An unknown key yields opaque white rather than an error, so a missing entry shows up on
		// screen as white.
		return Color.white;
	}
}
