using System.Collections.Generic;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Ranges of a value (rank, level, iteration), each with a scalar. A value outside every range
	/// takes the nearest range: below all of them the lowest, above all of them the highest.
	/// </summary>
	public class ScaleSet
	{
		private readonly List<ScaleSetEntry> m_entries = new List<ScaleSetEntry>();

		public void AddScaleSetEntry(ScaleSetEntry entry)
		{
			m_entries.Add(entry);
		}

		/// <summary>
		/// The entries from the lowest lower bound up.
		/// </summary>
		public List<ScaleSetEntry> GetOrderedEntries()
		{
			List<ScaleSetEntry> ordered = new List<ScaleSetEntry>(m_entries);
			ordered.Sort((a, b) => a.m_lowerBound.CompareTo(b.m_lowerBound));
			return ordered;
		}

		/// <summary>
		/// A copy that can be used as it is: ordered, without entries whose bounds are reversed or
		/// overlap an earlier one, and scaling by 1 everywhere when no entry is left.
		/// </summary>
		public ScaleSet CreateOrderedSafeSet()
		{
			ScaleSet safe = new ScaleSet();
			foreach (ScaleSetEntry entry in GetOrderedEntries())
			{
				bool overlaps = safe.m_entries.Count > 0 && entry.m_lowerBound <= safe.m_entries[safe.m_entries.Count - 1].m_upperBound;
				if (entry.m_lowerBound <= entry.m_upperBound && !overlaps)
				{
					safe.AddScaleSetEntry(entry);
				}
			}
			if (safe.m_entries.Count == 0)
			{
				safe.AddScaleSetEntry(new ScaleSetEntry(int.MinValue, int.MaxValue, 1f));
			}
			return safe;
		}

		/// <summary>
		/// The entry whose range holds the value (bounds inclusive), else the nearest one; null
		/// without entries.
		/// </summary>
		public ScaleSetEntry GetEntryForBoundsValue(int value)
		{
			List<ScaleSetEntry> ordered = GetOrderedEntries();
			if (ordered.Count == 0)
			{
				return null;
			}
			foreach (ScaleSetEntry entry in ordered)
			{
				if (value >= entry.m_lowerBound && value <= entry.m_upperBound)
				{
					return entry;
				}
			}
			if (value < ordered[0].m_lowerBound)
			{
				return ordered[0];
			}
			ScaleSetEntry nearest = ordered[0];
			foreach (ScaleSetEntry entry in ordered)
			{
				if (entry.m_upperBound < value && entry.m_upperBound >= nearest.m_upperBound)
				{
					nearest = entry;
				}
			}
			return nearest;
		}

		/// <summary>
		/// The scalar for the value; 1 without entries.
		/// </summary>
		public float GetScalarForBoundsValue(int value)
		{
			ScaleSetEntry entry = GetEntryForBoundsValue(value);
			return entry != null ? entry.Scalar : 1f;
		}
	}
}
