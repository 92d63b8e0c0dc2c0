/*
 * Marks a field as a dropdown tied to a depot, stored as the string passed to the constructor.
 */
namespace Velrilix.Library.ReferenceData
{
    public class DepotAttributeDropdown : DropdownAttribute
    {
        public string Depot;
        private string[] Excludes = { "reference","minimum_version", "maximum_version" };

        public DepotAttributeDropdown(string _depot)
        {
            Depot = _depot;
        }
    }
}
