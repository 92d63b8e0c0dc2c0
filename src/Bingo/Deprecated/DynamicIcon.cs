/*
 * Serializable record of string fields for an icon's image, badge and texts, plus a float
 * multiplier, with no behavior.
 */
using System;

namespace Bingo.Deprecated
{
	[Serializable]
	public class DynamicIcon
	{
		public string name;
		public string IconImage;
		public bool ShowBadge;
		public string SavingsValue;
		public string Type;
		public string Quantity;
		public string BadgeBig_Text;
		public string BadgeSmall_Text;
		public string Big_Text;
		public string Small_Text;
		public float multiplier;
	}
}
