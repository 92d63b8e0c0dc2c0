using Velrilix.Library.Notifications;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The notifications controller of a casual game: its manager reads the game's local
	/// notification documents and the events that time them.
	/// </summary>
	public class CasualNotificationsController : NotificationsController
	{
		private readonly CasualGame m_game;

		public CasualNotificationsController(CasualGame game, NotificationManager localNotificationManager) : base(localNotificationManager)
		{
			m_game = game;
		}

		public override void Initialize()
		{
			base.Initialize();
			CasualNotification casualNotification = m_localNotificationManager as CasualNotification;
			if (casualNotification != null)
			{
				casualNotification.SetContent(m_game.m_localNotifications, m_game.m_localNotificationEvents);
			}
		}
	}
}
