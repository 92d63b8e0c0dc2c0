namespace Velrilix.Library.Audio
{
	/// <summary>
	/// The sound events of the default sound bank.
	/// </summary>
	public enum Generic
	{
		Show,
		Hide
	}
}
