using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.Adjust
{
	/// <summary>
	/// The game's side of Adjust: the event tokens the game registers, the events it sends with
	/// their callback parameters (logged), the user id handed to Adjust, and the attribution
	/// Adjust reports (none reaches this build, so the attribution is empty).
	/// </summary>
	public class VelrilixAdjust : com.adjust.sdk.Adjust
	{
		private readonly Dictionary<int, string> m_eventTokens = new Dictionary<int, string>();
		private readonly Dictionary<string, string> m_attribution = new Dictionary<string, string>();
		private Func<string> m_getUserID;

		protected override void Awake()
		{
			base.Awake();
		}

		public void SetUserIDCallback(Func<string> getUserID)
		{
			m_getUserID = getUserID;
		}

		public void RegisterEvent(int eventID, string eventToken)
		{
			m_eventTokens[eventID] = eventToken;
		}

		/// <summary>
		/// Sends the event registered under the id.
		/// </summary>
		public void SendAdjustEvent(int eventID, Dictionary<string, string> callbackParameters = null)
		{
			string token;
			if (!m_eventTokens.TryGetValue(eventID, out token))
			{
				Debug.LogWarning("VelrilixAdjust: no event registered for " + eventID);
				return;
			}
			SendAdjustEvent(token, callbackParameters);
		}

		public void SendAdjustEvent(string eventToken, Dictionary<string, string> callbackParameters = null)
		{
			string parameters = string.Empty;
			if (callbackParameters != null)
			{
				foreach (KeyValuePair<string, string> parameter in callbackParameters)
				{
					parameters += " " + parameter.Key + "=" + parameter.Value;
				}
			}
			string userID = m_getUserID != null ? m_getUserID() : string.Empty;
			Debug.Log("Adjust event " + eventToken + " user=" + userID + parameters);
		}

		/// <summary>
		/// One attribute of the install's attribution (network, campaign, ...); empty when unknown.
		/// </summary>
		public string GetAttributionString(string key)
		{
			string value;
			return m_attribution.TryGetValue(key, out value) ? value : string.Empty;
		}

		public Dictionary<string, string> GetAttributionDictionary()
		{
			return new Dictionary<string, string>(m_attribution);
		}
	}
}
