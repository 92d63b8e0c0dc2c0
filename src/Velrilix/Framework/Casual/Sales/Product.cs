namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A product of the reference data (what a sale grants), read through the game's own product
	/// data; the game decides how purchase scales change its quantity.
	/// </summary>
	public abstract class Product : BaseProduct
	{
		protected new RDProduct m_productData;

		public Product(RDProduct productData) : base(productData)
		{
			m_productData = productData;
		}
	}
}
