/*
 * Enumerates the platforms that IsEnabled checks against; all is zero, the enum's default value.
 */
namespace Velrilix.Library.ReferenceData
{
    public enum VersionPlatform
    {
        all,
        android,
        ios,
        webgl,
        amazon,
    }
}
