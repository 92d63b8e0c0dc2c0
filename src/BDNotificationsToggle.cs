using UnityEngine;
using Bingo.ReferenceData;
using UnityEngine.UI;

/// <summary>
/// A UI button that controls opt in / out for different game notifications
/// </summary>
public class BDNotificationsToggle : BDToggleButtonNew
{
    /// <summary>
    /// The game's local notification manager, which BingoPop creates for the notifications controller.
    /// </summary>
    private static BingoPopNotifications BPNotifications
    {
        get { return (BingoPopNotifications)BingoPop.Get().m_notificationsController.LocalNotificationManager; }
    }

    /// <summary>
    /// The argument is not read. The stored local setting is flipped instead, which matches the
    /// !GetButtonValue() that OnClick passes in.
    /// </summary>
    protected override void SetButtonValue(bool value)
    {
        bool newValue = !BPNotifications.NotificationsEnabled(BingoPopNotifications.ENotificationType.Local);
        BPNotifications.SetNotificationsEnabled(BingoPopNotifications.ENotificationType.Local, newValue);
    }

    protected override bool GetButtonValue()
    {
        return BPNotifications.NotificationsEnabled(BingoPopNotifications.ENotificationType.Local);
    }

}
