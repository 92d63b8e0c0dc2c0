/*
 * Named button colour sets: each value of BPButtonColors except None maps to three Colors (a light
 * or top shade, a dark or bottom shade, and an outline), and GetColorByName returns that array.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BPButtonColor
{
	/// <summary>
	/// None has no dictionary entry, so looking it up logs a message and returns null.
	/// </summary>
	public enum BPButtonColors
	{
		None,
		Blue,
		Red,
		Green,
		Grey,
		Yellow
	};

	public static Color BlueLight = new Color(0.176470588f, 0.635294118f, 0.917647059f, 1.0f);
	public static Color BlueDark = new Color(0.121568627f, 0.466666667f, 0.878431373f, 1.0f);
	public static Color BlueOutline = new Color(0.062745098f, 0.270588235f, 0.521568627f, 1.0f);

	public static Color GreenLight = new Color(0.564705882f, 0.95294118f, 0.094117647f, 1.0f);
	public static Color GreenDark = new Color(0.305882353f, 0.643137255f, 0, 1.0f);
	public static Color GreenOutline = new Color (0.172549019f, 0.349019608f, 0.011764706f, 1.0f);

	public static Color RedTop = new Color (0.894117661f, 0.223529413f, 0, 1.0f);
	public static Color RedBottom = new Color(0.682352960f, 0.0901960805f, 0.00392156886f, 1.0f);
	public static Color RedOutline = new Color (0.380392164f, 0.0705882385f, 0.0274509806f, 1.0f);

	public static Color YellowLight = new Color(0.949019611f, 0.721568644f, 0.200000003f, 1.0f);
	public static Color YellowDark = new Color(0.917647064f, 0.541176498f, 0.129411772f, 1.0f);
	public static Color YellowOutline = new Color (0.388235300f, 0.211764708f, 0.0196078438f, 1.0f);

	public static Color GreyLight = new Color(0.6f, 0.6f, 0.6f, 1.0f);
	public static Color GreyDark = new Color(0.35f, 0.35f, 0.35f, 1.0f);
	public static Color GreyOutline = new Color (0.219607844f, 0.219607844f, 0.219607844f, 1.0f);

	/// <summary>
	/// Static initializers run in textual order, so the colour fields above are already set when
	/// these arrays are built. Color is a struct, so each array holds copies, and reassigning a
	/// field later does not change the arrays. Every array is ordered light or top, dark or bottom,
	/// then outline.
	/// </summary>
	public static Dictionary<BPButtonColors, Color[]> BPColorsDictionary = new Dictionary<BPButtonColors, Color[]>	()
			{
				{BPButtonColors.Red, new Color[]{RedTop,RedBottom,RedOutline}},
				{BPButtonColors.Blue, new Color[]{BlueLight,BlueDark,BlueOutline}},
				{BPButtonColors.Green, new Color[]{GreenLight,GreenDark,GreenOutline}},
				{BPButtonColors.Grey, new Color[]{GreyLight,GreyDark,GreyOutline}},
				{BPButtonColors.Yellow, new Color[]{YellowLight,YellowDark,YellowOutline}}
			};
	
	/// <summary>
	/// Color of the specified enumeration [BPColors].
	/// </summary>
	public static Color[] GetColorByName(BPButtonColors color)
	{
		// The stored array itself is returned, so writing into it changes the colours every later
		// caller sees.
		if (BPColorsDictionary.ContainsKey(color)) {
			return BPColorsDictionary[color];
		}
		Debug.Log(string.Format("Oops! The BPButtonColor {0} you tried to set does not exist.", color.ToString()));
		// Callers get null rather than an empty array, so they must check before indexing.
		return null;
	}
}
