/// <summary>
/// HUD icon animation triggers; Invalid is 0 and the default, separate from None.
/// </summary>
public enum HudAnimTrigger
{
	Invalid,
	None,
	Bounce,
	Hover,
}
