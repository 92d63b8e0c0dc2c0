// Stands in for the game's server: the user-analytics service, what is known of a user from their
// logins.
using System;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private void AddUserAnalyticsRoutes()
		{
			AddAnalyticsRoutes();
			On("GET", "user_analytics/users/{id}", call => WithUser(call, user => new Reply(new JObject
			{
				["user_id"] = user.Id,
				["created_at"] = user.CreatedAt,
				["last_login_at"] = user.LastLoginAt,
				["logins"] = user.Logins,
				["days_since_install"] = (int)((Now() - user.CreatedAt) / 86400),
			})));
		}
	}
}
