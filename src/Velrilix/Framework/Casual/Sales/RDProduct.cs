namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A product of the bingo game: the base product plus its prefab type and whether purchase
	/// scales apply to its quantity.
	/// </summary>
	public class RDProduct : RDBaseProduct
	{
		public int bingoPrefabType;
		public bool isScalable;

		public override int PrefabType()
		{
			return bingoPrefabType;
		}
	}
}
