/*
 * Factory delegate that builds a NotificationData without any arguments.
 */
namespace Velrilix.Library.Notifications
{
	public delegate NotificationData NotificationCreateFunc();
}
