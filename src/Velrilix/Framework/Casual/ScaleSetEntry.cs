/// <summary>
/// A scale set dictates a set of scaling values based on a rank used for a specific leaderboard.
/// </summary>
namespace Velrilix.Framework.Casual
{
	public class ScaleSetEntry
	{
		public ScaleSetEntry(int lowerBound, int upperBound, float value)
		{
			m_lowerBound = lowerBound;
			m_upperBound = upperBound;
			m_scalar = value;
		}
		
		/// <summary>
		/// Should never be called - only used by the NSubstitute mocking framework.
		/// </summary>
		public ScaleSetEntry()
		{
		
		}
		
		/// <summary>
		/// Setters are protected, so once an entry is built only subclasses can change its bounds
		/// or scalar.
		/// </summary>
		public int m_lowerBound { get; protected set; }
		public int m_upperBound { get; protected set; }
		public float m_scalar { get; protected set; } //The scalar value which determines how big the reward given should be.
		public float Scalar { get { return m_scalar; } }
	
		/// <summary>
		/// Returns true if the lowerBound and upperBound are equal between ScaleSetEntries
		/// </summary>
		public bool HasMatchingBounds(ScaleSetEntry entry)
		{
			return (m_lowerBound == entry.m_lowerBound && m_upperBound == entry.m_upperBound);
		}
	}
}
