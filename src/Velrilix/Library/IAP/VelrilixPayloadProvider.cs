namespace Velrilix.Library.IAP
{
	/// <summary>
	/// Where the payment provider gets what a product grants: from the server's IAP data, or from
	/// the game's own converter of a reward group.
	/// </summary>
	public enum VelrilixPayloadProvider
	{
		payloadsFromServer,
		payloadsFromClient
	}
}
