/*
 * Text slots a saleable item can fill, from header and names to price, savings and timer.
 */
namespace Velrilix.Framework.Casual.Sales
{
	public enum SaleableDisplayTextType
	{
		Header,
		DisplayNameSingular,
		DisplayNamePlural,
		DescriptionShort,
		DescriptionMedium,
		DescriptionLong,
		BadgeTop,
		BadgeBottom,
		Price,
		PriceDescription,
		PercentSavings,
		TimeRemaining,
		TimerDescription,
	}
}
