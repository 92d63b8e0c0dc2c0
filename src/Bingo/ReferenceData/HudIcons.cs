/*
 * Looks up HUD icon records from the data store depot and wraps each one in a HudIcon. HudIcon
 * exposes the record's fields read-only, except for the icon location, which is copied at
 * construction so that OverrideIconLocation changes only that wrapper's value.
 */
namespace Bingo.ReferenceData
{
	public class HudIcons : Velrilix.Library.ReferenceData.DepotController
	{
		Velrilix.Library.VelrilixTime.VelrilixTimeController m_timeController;

		//Constructors
		public HudIcons(BPDataStoreController controller) : base(controller)
		{}

		Velrilix.Library.ReferenceData.DepotEntity<RDHudIcon> m_HudIcons {get{return ((BPDataStoreController)m_dataStoreController).Data.M25_HudIcons;}}

		public void Initialize( Velrilix.Library.VelrilixTime.VelrilixTimeController time)
		{
			m_timeController = time;
		}
		
		/// <summary>
		/// Each call builds a new HudIcon, so an overridden location does not carry over to later
		/// lookups; unknown references return null.
		/// </summary>
		public HudIcon Get( string reference)
		{
			var hiData = m_HudIcons.Get(reference);
			if( hiData != null)
				return new HudIcon(hiData);
			return null;
		}

		// Get all icons
		public System.Collections.Generic.List<RDHudIcon> GetAll()
		{
		    return m_HudIcons.GetDocuments();
        }
	}

	public class HudIcon
	{
		protected RDHudIcon m_hudIconData;

		public Bingo.ReferenceData.HudIconLocation IconLocation {get; protected set;}
		public HudIcon(RDHudIcon hudIconData)
		{
			m_hudIconData = hudIconData;
			IconLocation = hudIconData.IconLocation;
		}

		public HudIconType IconType
		{
			get{return (m_hudIconData.IconType);}
		}

		public HudAnimTrigger AnimTrigger
		{
			get{return (m_hudIconData.AnimTrigger);}
		}

		public string Reference
		{
			get{return m_hudIconData.reference;}
		}
	
		public string IconPath
		{
			get{return (m_hudIconData.IconPath);}
		}

		public string IconText
		{
			get{return (m_hudIconData.IconText);}
		}

		public string ResourceReference
		{
			get{return (m_hudIconData.ResourceReference);}
		}

		public bool IsOnlineOnly
		{
			get{return (m_hudIconData.IsOnlineOnly);}
		}

		public bool ShowsTimer
		{
			get{return (m_hudIconData.ShowsTimer);}
		}

	    public bool ShowBackgroundStarburst
	    {
	        get { return (m_hudIconData.ShowBackgroundStarburst); }
	    }

		public void OverrideIconLocation( Bingo.ReferenceData.HudIconLocation iconLocation)
		{
			IconLocation = iconLocation;
		}
	}
}
