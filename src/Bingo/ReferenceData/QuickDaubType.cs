namespace Bingo.ReferenceData
{
	/// <summary>
	/// Speed tier of a manual daub (see QuickDaubTier), from the slowest rated tier to the fastest.
	/// </summary>
	public enum QuickDaubType
	{
		Good,
		Great,
		Excellent,
	}
}
