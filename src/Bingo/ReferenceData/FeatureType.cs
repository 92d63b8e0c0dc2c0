namespace Bingo.ReferenceData
{
	/// <summary>
	/// The lobby feature a feature event (RDFeatureEvent) belongs to.
	/// </summary>
	public enum FeatureType
	{
		Gifts,
		Pets,
		Clubs,
		Goals,
		Gacha,
		Scratcher,
		Spinner,
	}
}
