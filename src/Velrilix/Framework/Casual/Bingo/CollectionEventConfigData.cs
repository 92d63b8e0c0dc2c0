/*
 * Plain settings holder for a collection event: a reference plus per-card point and item counts.
 */
namespace Velrilix.Framework.Casual.Bingo
{
	public class CollectionEventConfigData
	{
		public string m_eventReference;
		public int m_pointsPerCard;
		public int m_itemsPerCard;

		public CollectionEventConfigData ()
		{
		}

	}
}
