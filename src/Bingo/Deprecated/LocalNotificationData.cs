/*
 * Obsolete record that pairs a reference and a message with a numeric local notification id.
 */
namespace Bingo.Deprecated
{
    [System.Obsolete]
    public class LocalNotificationData
    {
        public string reference;
        public int localNotificationId;
        public string message;
    }
}
