namespace Bingo.ReferenceData
{
	/// <summary>
	/// Which HUD bar an icon sits in: the lobby's top or bottom bar, or the club screen's.
	/// </summary>
	public enum HudIconLocation
	{
		Top,
		Bottom,
		ClubTop,
		ClubBottom,
	}
}
