/// <summary>
/// Contract for refreshing a HUD icon view and handling a click on one.
/// </summary>
public interface IHudController
{
    void RefreshHudIcon(HudIconView icon);
    void OnClick(HudIconView iconClicked);
}
