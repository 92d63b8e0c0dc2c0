using System;
using System.Collections.Generic;
using System.Text;
using Velrilix.Core;

namespace Velrilix.Library.Authentication
{
	/// <summary>
	/// Base of the auth service's replies. DecodeJWT reads the user id ("sub") and expiry ("exp", Unix
	/// seconds) from the claims part of an access token (header.claims.signature, base64url JSON).
	/// </summary>
	public class VelrilixAuthData
	{
		public string UserId { get; private set; }
		public long ExpiresAt { get; private set; }

		public virtual bool IsValid()
		{
			return true;
		}

		public void DecodeJWT(string token)
		{
			string[] parts = token.Split('.');
			string claims = parts[1].Replace('-', '+').Replace('_', '/');
			claims = claims.PadRight(claims.Length + (4 - claims.Length % 4) % 4, '=');
			Dictionary<string, object> values = (Dictionary<string, object>)JSONHelper.ParseLegacy(Encoding.UTF8.GetString(Convert.FromBase64String(claims)));
			UserId = Convert.ToString(values["sub"]);
			ExpiresAt = Convert.ToInt64(values["exp"]);
		}
	}
}
