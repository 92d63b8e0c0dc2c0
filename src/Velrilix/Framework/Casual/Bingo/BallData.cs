namespace Velrilix.Framework.Casual.Bingo
{	
	/// <summary>
	/// A called number together with the card column it belongs to.
	/// </summary>
	public class BallData
	{
		public int m_column;

		public int m_callNumber;
		//The index amongst the set of possible calls for the whole game, changes on each game
		public int m_callIndex;

		public BallData(int callNumber, int callIndex, int columnCount)
		{
			m_callNumber = callNumber;
			m_callIndex = callIndex;
			int startIndex = GameData.MaxBallCallCount/columnCount;
			
			// Numbers run from 1 in blocks of MaxBallCallCount/columnCount. With 75 and 5, number
			// 16 gives floor(15/15) = 1, which is column I.
			m_column = UnityEngine.Mathf.FloorToInt((callNumber-1)/((float)startIndex));
		}
	}
}
