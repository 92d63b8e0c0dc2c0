namespace Velrilix.Library.Audio
{
	/// <summary>
	/// The sound banks (named after the enums that list their events).
	/// </summary>
	public enum SoundBank
	{
		Generic,
		MenuGeneral,
		GameGeneral,
		GameEvents
	}
}
