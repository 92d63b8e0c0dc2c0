namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// The window prefab a sale item is shown in, as its data's prefab type number (the values of
	/// BPSaleItemPrefabType).
	/// </summary>
	public enum PrefabType
	{
		Invalid,
		None,
		Simple,
	}
}
