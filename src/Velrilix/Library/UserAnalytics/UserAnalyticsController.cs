/*
 * Builds one GET to the service's users path for the given id and hands it to the injected sender.
 * UserData starts as an empty dictionary and is replaced by the parsed reply only when the request
 * succeeds, so a failed query keeps the last data.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;

namespace Velrilix.Library.UserAnalytics
{
	/// <summary>
	/// Fetches what the user-analytics service knows of the user (GET {service}/users/{id}); the user
	/// profiler reads it from UserData.
	/// </summary>
	public class UserAnalyticsController : VelrilixController
	{
		private string m_endpoint;
		private Func<string> m_getUserID;
		private Action<WebRequest> m_webSend;

		public Dictionary<string, object> UserData { get; private set; }

		public UserAnalyticsController(string endpoint, Func<string> getUserID, Action<WebRequest> webSend)
		{
			m_endpoint = endpoint;
			m_getUserID = getUserID;
			m_webSend = webSend;
			UserData = new Dictionary<string, object>();
		}

		public void QueryUserData(string userID, Action<bool> onComplete)
		{
			// With no service address or no user id, nothing is sent and onComplete gets false at
			// once.
			if (string.IsNullOrEmpty(m_endpoint) || string.IsNullOrEmpty(userID))
			{
				onComplete(false);
				return;
			}

			WebRequest request = new WebRequest(m_endpoint.TrimEnd('/') + "/users/" + userID, (WebResponse response, WebRequest sent) =>
			{
				if (response.Success)
				{
					// The reply must parse to a JSON object for UserData to hold it.
					UserData = JSONHelper.ParseLegacy(response.ResponseText) as Dictionary<string, object>;
				}
				onComplete(response.Success);
			});
			request.sendType = VelrilixRequestType.GET;
			m_webSend(request);
		}
	}
}
