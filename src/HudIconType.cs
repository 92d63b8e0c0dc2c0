/// <summary>
/// Where a HUD icon image comes from; Invalid is the default value.
/// </summary>
public enum HudIconType
{
	Invalid,
	Sprite,
	URL
}
