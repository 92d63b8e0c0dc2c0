using System;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// One document of a depot. The store reads it from JSON, runs PostProcessData, and keeps it
    /// only when IsEnabled holds for the running platform and version.
    /// </summary>
    public class BaseEntityDocument : IBaseEntity, IBaseDepotEntity
    {
        public string reference;
        public bool enabled = true;
        public VersionPlatform platform = VersionPlatform.all;
        public string minimum_version;
        public string maximum_version;

        public BaseEntityDocument GetDocument()
        {
            return this;
        }

        /// <summary>
        /// Empty version bounds are open; both bounds are inclusive.
        /// </summary>
        public virtual bool IsEnabled(VersionPlatform currentPlatform, Version currentVersion)
        {
            if (!enabled)
                return false;
            if (platform != VersionPlatform.all && platform != currentPlatform)
                return false;
            if (!string.IsNullOrEmpty(minimum_version) && currentVersion < new Version(minimum_version))
                return false;
            if (!string.IsNullOrEmpty(maximum_version) && currentVersion > new Version(maximum_version))
                return false;
            return true;
        }

        public virtual void PostProcessData()
        {
        }
    }
}
