/*
 * Gives lookups for a set of catalog item kinds, each backed by a depot entity read from the BP
 * data store controller passed in at construction. Single-item getters find an entry by its
 * reference string, and bulk getters return a kind's whole document list. IsValid lets callers
 * check the entities before using these lookups.
 */
using Velrilix.Library.ReferenceData;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.Events;
namespace Bingo.ReferenceData
{
	public class Catalogs : DepotController
	{
		/// <summary>
		/// The controller is handed to the base class, and the entity properties below read it back
		/// as m_dataStoreController.
		/// </summary>
		public Catalogs(BPDataStoreController controller) : base(controller) {}
		
		/// <summary>
		/// Each of these properties casts the stored controller back to BPDataStoreController and
		/// reads the entity from its Data on every access. Nothing is cached here, so the next call
		/// sees any later change to Data. The cast matches the controller type the constructor
		/// accepts.
		/// </summary>
		private DepotEntity<RDCollectionItem> m_CollectionItems { get { return ((BPDataStoreController)m_dataStoreController).Data.CollectionItems; } }
		private DepotEntity<RDLegacyCollectibleItem> m_CollectibleItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_CollectibleItems; } }
		private DepotEntity<RDDailyBonusItem> m_DailyBonusItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_DailyBonusItems; } }
		private DepotEntity<RDPowerupItem> m_PowerupItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_PowerupItems; } }
		private DepotEntity<RDMetaDataItem> m_MetadataItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_MetadataItems; } }
		private DepotEntity<RDDauberItem> m_DauberItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_DauberItems; } }
		private DepotEntity<RDSpecialObjectItem> m_SpecialObjectItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_SpecialObjectItems; } }
		private DepotEntity<RDPetItem> m_PetItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M29_PetItems; } }
		private DepotEntity<RDEventTicketItem> m_EventTicketItems { get { return ((BPDataStoreController)m_dataStoreController).Data.EventTicketItems; } }
		private DepotEntity<RDGoalSetItem> m_GoalSetItems { get { return ((BPDataStoreController)m_dataStoreController).Data.GoalSetItems; } }
		private DepotEntity<RDDripItem> m_DripItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M30_DripItems; } }
		
		/// <summary>
		/// Checks the entities in the listed order and returns false at the first one that is not
		/// valid, so later entities are not queried once one fails. True means every entity checked
		/// here passed.
		/// </summary>
		public bool IsValid()
		{
			if (!m_CollectionItems.IsValid()) { return false; }
			if (!m_CollectibleItems.IsValid()) { return false; }
			if (!m_DailyBonusItems.IsValid()) { return false; }
			if (!m_PowerupItems.IsValid()) { return false; }
			if (!m_MetadataItems.IsValid()) { return false; }
			if (!m_DauberItems.IsValid()) { return false; }
			if (!m_SpecialObjectItems.IsValid()) { return false; }
			if (!m_PetItems.IsValid()) { return false; }
			if (!m_EventTicketItems.IsValid()) { return false; }
			if (!m_DripItems.IsValid()) { return false; }
			return true;
		}
		
		/// <summary>
		/// Each single-item getter passes the reference string unchanged to the matching entity's
		/// Get, so DepotEntity decides what a missing or null reference yields.
		/// </summary>
		public RDCollectionItem GetCollectionItem(string reference)
		{
			return m_CollectionItems.Get(reference);
		}
		
		public RDLegacyCollectibleItem GetCollectibleItem(string reference)
		{
			return m_CollectibleItems.Get(reference);
		}
		
		public RDDailyBonusItem GetDailyBonusItem(string reference)
		{
			return m_DailyBonusItems.Get(reference);
		}
		
		public RDPowerupItem GetPowerupItem(string reference)
		{
			return m_PowerupItems.Get(reference);
		}
		
		public RDMetaDataItem GetMetadataItem(string reference)
		{
			return m_MetadataItems.Get(reference);
		}
		
		public RDDauberItem GetDauberItem(string reference)
		{
			return m_DauberItems.Get(reference);
		}
		
		public RDSpecialObjectItem GetSpecialObjectItem(string reference)
		{
			return m_SpecialObjectItems.Get(reference);
		}
		
		public RDPetItem GetPetItem(string reference)
		{
			return m_PetItems.Get(reference);
		}
		
		public RDEventTicketItem GetEventTicketItem(string reference)
		{
			return m_EventTicketItems.Get(reference);
		}
		
		public RDGoalSetItem GetGoalSetItem(string reference)
		{
			return m_GoalSetItems.Get(reference);
		}
		
		/// <summary>
		/// The bulk getters return whatever list GetDocuments produces for that entity, with no
		/// filtering or sorting here.
		/// </summary>
		public List<RDDailyBonusItem> GetAllDailyBonusItems()
		{
			return m_DailyBonusItems.GetDocuments();
		}
		
		public List<RDEventTicketItem> GetAllEventTicketItems()
		{
			return m_EventTicketItems.GetDocuments();
		}
		
		public List<RDPetItem> GetAllPetItems()
		{
			return m_PetItems.GetDocuments();
		}
		
		public List<RDDauberItem> GetAllDauberItems()
		{
			return m_DauberItems.GetDocuments();
		}
		
		/// <summary>
		/// Works like the other bulk getters; the local variable only holds the list before it is
		/// returned.
		/// </summary>
		public List<RDPowerupItem> GetAllPowerupItems()
		{
			List<RDPowerupItem> docs = m_PowerupItems.GetDocuments();
			return docs;
		}
		
		public List<RDSpecialObjectItem> GetAllSpecialObjectItems()
		{
			List<RDSpecialObjectItem> docs = m_SpecialObjectItems.GetDocuments();
			return docs;
		}
		
		public List<RDDripItem> GetAllDripItems()
		{
			return m_DripItems.GetDocuments();
		}
	}
}
