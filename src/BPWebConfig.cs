/*
 * Supplies the web layer's configuration: the host and network-status URLs come from the current
 * BingoPop environment, retries are spaced 10 seconds apart, and the success callback passes each
 * successful request on to network-status and server-version tracking.
 */
using System;
using Velrilix.Core.Web;
using Velrilix.Library.Web;

public class BPWebConfig : IVelrilixWebConfig
{
	// interface methods
	public string Host {get {
			return BingoPop.Get().BingoEnvironment.serverBaseUrl;
		}
	}

	// interface methods
	public string NetworkStatusUrl {get {
			return BingoPop.Get().BingoEnvironment.networkStatusUrl;
		}
	}

	public int SecondsBetweenAttempts{ get { return 10; } }

	public string KeyPoint { get { return "KEY_POINT_PLACEHOLDER"; } }

	/// <summary>
	/// A new GUID is made for each config instance, so the identifier differs between instances.
	/// </summary>
	string _userIdentifier = Guid.NewGuid().ToString();
	public string UserIdentifier { get { return _userIdentifier; } }

	public Action<VelrilixRequest> Success {
		get
		{
			return delegate(VelrilixRequest request) {
				BingoPop.Get().m_networkStatus.ReportSuccessfulRequest();
				BingoPop.Get().serverVersionMonitor.CheckResponseHeaders(request);
			};
		}
	}
}
