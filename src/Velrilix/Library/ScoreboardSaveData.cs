namespace Velrilix.Library
{
	/// <summary>
	/// What the scoreboard controller keeps between sessions: the time of the last results it
	/// received, so the next results query asks only for newer ones.
	/// </summary>
	public class ScoreboardSaveData
	{
		public double m_lastResultTime = -1.0;
	}
}
