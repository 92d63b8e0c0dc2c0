/*
 * Requires each entity to expose its document and say whether it is enabled for a platform and
 * version.
 */
using UnityEngine;

namespace Velrilix.Library.ReferenceData
{
    public interface IBaseEntity
    {
        BaseEntityDocument GetDocument ();
        bool IsEnabled (VersionPlatform platform, System.Version currentVersion);
    }
}
