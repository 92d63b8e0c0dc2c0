using System;
using System.Collections.Generic;
using Velrilix.Core;

namespace Velrilix.Library.Jingot
{
	/// <summary>
	/// A/B tests ("Jingot"): asks the service which tests are running, then which group of each the
	/// user is in. The groups drive the reference data's alternative values and are logged.
	/// </summary>
	public class JingotController : VelrilixController
	{
		private string m_endpoint;
		private Func<string> m_getUserID;
		private Func<string> m_getVersion;
		private Func<string> m_getPlatform;
		private Action<WebRequest> m_webSend;
		private List<ABTestGroup> m_testGroups = new List<ABTestGroup>();

		public JingotController(string endpoint, Func<string> getUserID, Func<string> getVersion, Func<string> getPlatform, Action<WebRequest> webSend)
		{
			m_endpoint = endpoint;
			m_getUserID = getUserID;
			m_getVersion = getVersion;
			m_getPlatform = getPlatform;
			m_webSend = webSend;
		}

		/// <summary>
		/// GET {service}/running_tests (a list of tests), then POST {service}/users/{id}/groups with
		/// those test names (a list of the user's groups). onComplete runs when done, also on failure,
		/// which keeps the groups known before.
		/// </summary>
		public void QueryJingotTests(Action onComplete)
		{
			if (string.IsNullOrEmpty(m_endpoint) || string.IsNullOrEmpty(m_getUserID()))
			{
				onComplete();
				return;
			}

			string endpoint = m_endpoint.TrimEnd('/');
			m_webSend(new JingotRunningTestsRequest(endpoint + "/running_tests", (WebResponse runningResponse, WebRequest runningRequest) =>
			{
				if (!runningResponse.Success)
				{
					UnityEngine.Debug.Log("JingotController: running tests query failed " + runningResponse.ResponseText);
					onComplete();
					return;
				}

				List<string> testNames = new List<string>();
				foreach (ABTestGroup test in JSONHelper.Parse<List<ABTestGroup>>(runningResponse.ResponseText))
				{
					testNames.Add(test.testName);
				}

				JingotWebRequest groupsRequest = new JingotWebRequest(endpoint + "/users/" + m_getUserID() + "/groups", (WebResponse groupsResponse, WebRequest sent) =>
				{
					if (groupsResponse.Success)
					{
						m_testGroups = JSONHelper.Parse<List<ABTestGroup>>(groupsResponse.ResponseText);
					}
					else
					{
						UnityEngine.Debug.Log("JingotController: group query failed " + groupsResponse.ResponseText);
					}
					onComplete();
				});
				groupsRequest.m_parameters["tests"] = testNames;
				groupsRequest.m_parameters["platform"] = m_getPlatform();
				groupsRequest.m_parameters["version"] = m_getVersion();
				m_webSend(groupsRequest);
			}));
		}

		public List<ABTestGroup> GetABTestGroups()
		{
			return m_testGroups;
		}

		/// <summary>
		/// Test name to the group the user is assigned to.
		/// </summary>
		public Dictionary<string, string> GetTestGroups()
		{
			Dictionary<string, string> groups = new Dictionary<string, string>();
			foreach (ABTestGroup group in m_testGroups)
			{
				groups[group.testName] = group.assignedGroup;
			}
			return groups;
		}
	}
}
