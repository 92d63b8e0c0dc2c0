/*
 * Looks up club configuration records by reference in the data store's depot and wraps each record
 * in a read-only view whose properties return the record's fields directly. Get returns null when
 * no record matches, so callers must check before reading any property.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class ClubConfigurations : DepotController
	{
		public ClubConfigurations(DataStoreController controller) : base(controller){}

		/// <summary>
		/// Read on every access by casting the shared controller to BPDataStoreController and
		/// taking the depot from its Data.
		/// </summary>
		private DepotEntity<RDClubConfiguration> clubConfigurations { get { return (m_dataStoreController as BPDataStoreController).Data.ClubConfigurations; } }

		public ClubConfiguration Get(string reference)
		{
			RDClubConfiguration data = clubConfigurations.Get(reference);
			if (data == null)
				return null;

			return new ClubConfiguration(data);
		}
	}

	public class ClubConfiguration
	{
		RDClubConfiguration data;

		public ClubConfiguration (RDClubConfiguration data)
		{
			this.data = data;
		}

		public int CreationCost
		{
			get
			{
				return data.creationCost;
			}
		}

		public string CreationCurrency
		{
			get
			{
				return data.creationCurrency;
			}
		}

		public List<string> IconPaths
		{
			get
			{
				return data.icons;
			}
		}

		public List<string> RegionNames
		{
			get
			{
				return data.regions;
			}
		}

		public string Reference
		{
			get
			{
				return data.reference;
			}
		}
	}
}
