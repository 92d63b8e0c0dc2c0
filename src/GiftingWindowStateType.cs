/// <summary>
/// Lists gifting window states, numbered 0 to 4 in declaration order.
/// </summary>
public enum GiftingWindowStateType
{
	ShowingAllGifts,
	Opening,
	Sending,
	OpeningSpecial,
    FacebookNotConnected,
}
