using UnityEngine;
using Bingo.ReferenceData;
using UnityEngine.UI;

/// <summary>
/// A UI button that controls opt in / out for different game notifications
/// </summary>
public class BDNotificationsToggle : BDToggleButtonNew
{
    /// <summary>
    /// The argument is not read. The stored local setting is flipped instead, which matches the
    /// !GetButtonValue() that OnClick passes in.
    /// </summary>
    protected override void SetButtonValue(bool value)
    {
        bool newValue = !BingoPop.Get().BPNotifications.NotificationsEnabled(BingoPopNotifications.ENotificationType.Local);
        BingoPop.Get().BPNotifications.SetNotificationsEnabled(BingoPopNotifications.ENotificationType.Local, newValue);
    }

    protected override bool GetButtonValue()
    {
        return BingoPop.Get().BPNotifications.NotificationsEnabled(BingoPopNotifications.ENotificationType.Local);
    }

}
