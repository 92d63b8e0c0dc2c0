/*
 * Looks up a user segment by reference in the data store. It returns the segment only when the
 * "new_lto_system_2017" feature flag is on and the segment exists and reports itself valid, and
 * null otherwise.
 */
using UnityEngine;

public class UserSegments : Velrilix.Library.ReferenceData.DepotController<BPDataStoreController>
{
	private Bingo.ReferenceData.Features m_features = null;

	public UserSegments( BPDataStoreController controller )
		: base( controller )
	{
	}

	/// <summary>
	/// Must run before GetUserSegment, which dereferences m_features without a null check.
	/// </summary>
	public void BindDependencies( Bingo.ReferenceData.Features features )
	{
		m_features = features;
	}

	public BPRDUserSegment GetUserSegment( string reference )
	{
		if ( m_features.GetValue( "new_lto_system_2017" ) == false )
		{
			return null;
		}

		BPRDUserSegment userSegment = m_dataStoreController.Data.UserSegments.Get(reference);
		if ( userSegment == null || userSegment.IsValid() == false )
		{
			return null;
		}

		return userSegment;
	
	}
}
