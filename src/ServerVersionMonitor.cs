using Velrilix.Core;
using Velrilix.Library.Web;

/// <summary>
/// Watches the server's content version, sent in the VELRILIX-SERVER-VERSION header of its replies.
/// When it changes during a session, the content the game loaded is stale: the next game flow makes
/// the player reload it.
/// </summary>
public class ServerVersionMonitor : VelrilixController
{
	public const string VersionHeader = "VELRILIX-SERVER-VERSION";

	private string m_serverVersion;

	public override void Initialize()
	{
		base.Initialize();
		m_serverVersion = null;
	}

	public void CheckResponseHeaders(VelrilixRequest request)
	{
		string version;
		if (request.ResponseHeaders == null || !request.ResponseHeaders.TryGetValue(VersionHeader, out version))
		{
			return;
		}

		if (m_serverVersion != null && m_serverVersion != version)
		{
			UnityEngine.Debug.Log("ServerVersionMonitor: server version changed from " + m_serverVersion + " to " + version);
			BingoPop.Get().userController.ForceContentUpdate = true;
		}
		m_serverVersion = version;
	}
}
