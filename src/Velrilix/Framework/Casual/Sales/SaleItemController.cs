	
/*
 * Returns the sale item for a reference string.
 */
namespace Velrilix.Framework.Casual.Sales
{
	public interface SaleItemController
	{
		SaleItem Get(string reference);
	}
}
