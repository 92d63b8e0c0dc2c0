using System;
using System.IO;
using Velrilix.Core;

namespace Velrilix.Library.Authentication
{
	/// <summary>
	/// Signs the user in to the auth service ("Hoth"): POST {service}/login with the stored credential
	/// and/or the legacy server's session token; the reply's access token then goes with the game's
	/// service requests. The reply is kept in a file so the sign-in survives a restart.
	/// </summary>
	public class VelrilixAuth : VelrilixController
	{
		public enum AuthenticationStatus
		{
			NotAuthenticated,
			Authenticating,
			Authenticated,
			Failed
		}

		public AuthenticationStatus m_authenticationStatus = AuthenticationStatus.NotAuthenticated;

		private string m_serviceURL;
		private Action<WebRequest> m_webSend;
		private string m_credentialPath;
		private VelrilixAuthLoginResponse m_login;
		private string m_legacyToken;
		private bool m_bFacebookConnected;

		public VelrilixAuth(string serviceURL, Action<WebRequest> webSend, string credentialPath)
		{
			m_serviceURL = serviceURL;
			m_webSend = webSend;
			m_credentialPath = credentialPath;
		}

		/// <summary>
		/// Reads the sign-in saved by the last successful Authenticate.
		/// </summary>
		public override bool LoadContent()
		{
			if (File.Exists(m_credentialPath))
			{
				m_login = JSONHelper.Parse<VelrilixAuthLoginResponse>(File.ReadAllText(m_credentialPath));
				m_login.DecodeJWT();
			}
			return base.LoadContent();
		}

		/// <summary>
		/// The next Authenticate signs in with the legacy server's session token.
		/// </summary>
		public void ForceLegacyAuthCredentials(bool facebookConnected, string legacyToken)
		{
			m_bFacebookConnected = facebookConnected;
			m_legacyToken = legacyToken;
		}

		/// <summary>
		/// Signs in; allowAutoLogin lets the stored credential be used. onComplete gets the new status.
		/// </summary>
		public void Authenticate(Action<AuthenticationStatus> onComplete, bool allowAutoLogin = true)
		{
			if (string.IsNullOrEmpty(m_serviceURL))
			{
				m_authenticationStatus = AuthenticationStatus.NotAuthenticated;
				if (onComplete != null)
				{
					onComplete(m_authenticationStatus);
				}
				return;
			}

			m_authenticationStatus = AuthenticationStatus.Authenticating;
			WebRequest request = new WebRequest(m_serviceURL.TrimEnd('/') + "/login", (WebResponse response, WebRequest sent) =>
			{
				VelrilixAuthLoginResponse login = response.Success ? JSONHelper.Parse<VelrilixAuthLoginResponse>(response.ResponseText) : null;
				if (login != null && login.IsValid())
				{
					login.DecodeJWT();
					m_login = login;
					Directory.CreateDirectory(Path.GetDirectoryName(m_credentialPath));
					File.WriteAllText(m_credentialPath, JSONHelper.ToJson(login));
					m_authenticationStatus = AuthenticationStatus.Authenticated;
				}
				else
				{
					UnityEngine.Debug.Log("VelrilixAuth: sign-in failed " + response.ResponseText);
					m_authenticationStatus = AuthenticationStatus.Failed;
				}
				if (onComplete != null)
				{
					onComplete(m_authenticationStatus);
				}
			});
			request.m_parameters["credential"] = (allowAutoLogin && m_login != null) ? m_login.credential : null;
			request.m_parameters["legacy_token"] = m_legacyToken;
			request.m_parameters["facebook_connected"] = m_bFacebookConnected;
			m_webSend(request);
		}

		public string GetUserID()
		{
			return m_login != null ? m_login.UserId : null;
		}

		public string GetAccessToken()
		{
			return m_login != null ? m_login.access_token : null;
		}

		/// <summary>
		/// Signed in this session, with an access token that has not expired at the given Unix time.
		/// </summary>
		public bool IsAuthenticated(int unixSecondsNow)
		{
			return m_authenticationStatus == AuthenticationStatus.Authenticated && m_login.ExpiresAt > unixSecondsNow;
		}

		/// <summary>
		/// A sign-in is stored, whether or not it was checked this session.
		/// </summary>
		public bool IsSignedIn()
		{
			return m_login != null;
		}
	}
}
