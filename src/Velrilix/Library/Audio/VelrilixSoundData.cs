namespace Velrilix.Library.Audio
{
	/// <summary>
	/// The sound data of a game: bankInfo names each sound bank and its events.
	/// </summary>
	public class VelrilixSoundData
	{
		public VelrilixSoundBankData bankInfo;

		public virtual void InitializeSoundBankData()
		{
			bankInfo = new VelrilixSoundBankData();
		}
	}
}
