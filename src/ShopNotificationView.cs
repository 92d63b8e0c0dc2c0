/*
 * Refreshes a HUD item's notification icon at most once every five seconds of game time.
 * ShouldShowNotification returns false while the item is closed or its offline banner is active,
 * and its result is passed to ToggleNotificationIcon.
 */
using UnityEngine;

public class ShopNotificationView : MonoBehaviour
{
    public HudItemView hudItemView;

    float nextUpdateCheckTime = 0;

    public void UpdateNotificationState()
    {
        hudItemView.ToggleNotificationIcon( ShouldShowNotification());
    }



    public bool ShouldShowNotification()
    {
        if( hudItemView.isClosed || hudItemView.offlineBanner.activeSelf )
        {
            return false;
        }

        return false;
    }

    void Update()
    {
        if( nextUpdateCheckTime < Time.time )
        {
            nextUpdateCheckTime = Time.time + 5f;
            UpdateNotificationState();
        }
    }
}
