/*
 * Requires implementers to provide a parameterless PostProcessData step that returns nothing.
 */
namespace Velrilix.Library.ReferenceData
{
    public interface IBaseDepotEntity
    {
        void PostProcessData ();
    }
}
