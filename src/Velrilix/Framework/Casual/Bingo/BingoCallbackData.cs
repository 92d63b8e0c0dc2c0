namespace Velrilix.Framework.Casual.Bingo
{	
	// This class aggregates the various types of callbacks
	public class BingoCallbackData
	{
		public CellCallbackData m_cellCallbacks;
		public PowerupCallbackData m_powerupCallbacks;
		public CardCallbackData m_cardCallbacks;
	};
}
