/*
 * Pairs a message string with a long millisecond timestamp field.
 */
namespace Velrilix.Library.Notifications
{
  public sealed class NotificationData
  {
    public string m_message;
    public long m_millisecondsSinceEpoch;

    public NotificationData()
    {
    }
  }
}
