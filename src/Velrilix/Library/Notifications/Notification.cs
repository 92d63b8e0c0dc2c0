/*
 * Holds a notification's reference string and integer ID as public fields.
 */
using fastJSON;
using Velrilix.Core.Extensions;

namespace Velrilix.Library.Notifications
{
  public class Notification
  {
    public string reference;
    public int notificationID;

    public Notification()
    {
    }
  }
}
