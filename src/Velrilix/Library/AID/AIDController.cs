using System;
using Velrilix.Core;

namespace Velrilix.Library.AID
{
	/// <summary>
	/// Settings of the AID service (its URL, the game, its version, the user, the sender). The game
	/// creates it at start and makes no call on it.
	/// </summary>
	public class AIDController
	{
		private string m_endpoint;
		private string m_gameName;
		private string m_version;
		private Func<string> m_getUserID;
		private Action<WebRequest> m_webSend;

		public AIDController(string endpoint, string gameName, string version, Func<string> getUserID, Action<WebRequest> webSend)
		{
			m_endpoint = endpoint;
			m_gameName = gameName;
			m_version = version;
			m_getUserID = getUserID;
			m_webSend = webSend;
		}
	}
}
