/*
 * Looks up user segment reference data by reference behind a feature flag. OnDataUpdated caches
 * the segment depot and feature set, and GetUserSegment reads those caches, so OnDataUpdated must
 * run first.
 */
namespace Velrilix.Framework.Casual.UserProfilers
{

    public class UserSegments : Velrilix.Library.ReferenceData.DepotController, UserSegmentController
    {
        private  Features m_features;

        private  Velrilix.Library.ReferenceData.DepotEntity<RDUserSegment> m_UserSegments;

        public UserSegments(CasualDataStoreController controller)
        : base(controller) {}

        public override void OnDataUpdated()
        {
            base.OnDataUpdated();

            m_UserSegments = ((CasualDataStoreModel)this.m_dataStoreController.GetBaseStoreData()).UserSegments;
            m_features = CasualGame.Get().m_features;
        }

        public RDUserSegment GetUserSegment(string reference)
        {
            // Every reference yields null while the new_lto_system_2017 feature is off.
            if (!m_features.GetValue("new_lto_system_2017"))
                return null;

            RDUserSegment userSegment = m_UserSegments.Get(reference);

            // A missing segment and an invalid segment both yield null.
            if (userSegment == null || !userSegment.IsValid())
                return null;

            return userSegment;
        }
    }

}
