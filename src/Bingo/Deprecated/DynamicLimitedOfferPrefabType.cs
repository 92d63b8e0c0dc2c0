/*
 * Prefab styles for dynamic limited offers, kept in Bingo.Deprecated.
 */
namespace Bingo.Deprecated
{
	public enum DynamicLimitedOfferPrefabType
	{
		Standard,
		Fancy,
        PiggyBank,
	}
}
