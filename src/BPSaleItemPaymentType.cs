/// <summary>
/// Sale item payment kinds; the default value, 0, is Invalid.
/// </summary>
public enum BPSaleItemPaymentType{
	Invalid,
	RealMoney,
	Cherries,
	Coins,
}
