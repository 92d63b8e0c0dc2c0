using System;
using Velrilix.Library.Web;

namespace Velrilix.Core.Web {

	/// <summary>
	/// Interface defining defaults for Velrilix web service calls
	/// </summary>
	public interface IVelrilixWebConfig {
		/** Url of the base host */
		string Host {
			// Every member is get-only, so values come from the implementation and cannot be set
			// through this interface.
			get;
		}

		/** Url of the network status check (typically to google.com) */
		string NetworkStatusUrl {
			get;
		}

		/** Number of seconds between retrying a failed request */
		int SecondsBetweenAttempts {
			get;
		}

		/** Name of an analytics keypoint, such as "connecting", "login", "webservice" */
		string KeyPoint {
			get;
		}

		/** Key for identifying a user/client session (typically "X-BP-Session") */
		string UserIdentifier {
			get;
		}

		/** Default success action for Ajax request */
		Action<VelrilixRequest> Success {
			get;
		}
	}
}
