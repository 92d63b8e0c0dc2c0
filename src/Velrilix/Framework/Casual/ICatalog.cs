/*
 * Looks up an item's image path, singular and plural names, and type by its reference string.
 */
namespace Velrilix.Framework.Casual
{
	public interface ICatalog
	{
		string GetImagePath(string itemRef);
		string GetNameSingular(string itemRef);
		string GetNamePlural(string itemRef);
		string GetItemType(string itemRef);
	}
}
