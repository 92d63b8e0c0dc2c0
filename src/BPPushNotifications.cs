/*
 * Offers static push-notification switches with no stored state: both queries return false, and
 * every other member has an empty body.
 */
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Library.Web;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Framework.Casual;
using UnityEngine;
using Velrilix.Library.Notifications;

public class BPPushNotifications
{
    public BPPushNotifications ()
    {
    }

    public static void Register()
    {
    }

    public static void Initialize()
    {
    }

    public static bool NotificationsEnabled()
    {
        // Returns false regardless of any earlier SetNotificationsEnabled call.
        return false;
    }

    public static void SetNotificationsEnabled(bool enabled)
    {
    }

    public static bool NotificationTypeEnabled(string type)
    {
        return false;
    }

    public static void SetNotificationTypeEnabled(string type, bool enabled)
    {
    }
}
