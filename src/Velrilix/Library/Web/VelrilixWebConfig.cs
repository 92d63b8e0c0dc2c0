using System;
using Velrilix.Core.Web;

namespace Velrilix.Library.Web
{
	/// <summary>
	/// The web settings the game builds at start: its server, the network status URL, the retry
	/// interval, and the hook run after every successful request.
	/// </summary>
	public class VelrilixWebConfig : IVelrilixWebConfig
	{
		public string Host { get; private set; }
		public string NetworkStatusUrl { get; private set; }
		public int SecondsBetweenAttempts { get; private set; }
		public string KeyPoint { get; private set; }
		public string UserIdentifier { get; private set; }
		public Action<VelrilixRequest> Success { get; private set; }

		public VelrilixWebConfig(string host, string networkStatusUrl, int secondsBetweenAttempts, string keyPoint, string userIdentifier, Action<VelrilixRequest> success = null)
		{
			Host = host;
			NetworkStatusUrl = networkStatusUrl;
			SecondsBetweenAttempts = secondsBetweenAttempts;
			KeyPoint = keyPoint;
			UserIdentifier = userIdentifier;
			Success = success;
		}
	}
}
