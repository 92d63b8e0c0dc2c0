using System;
using System.Collections.Generic;

namespace Velrilix.Core
{
	/// <summary>
	/// Whether a service request succeeded, and the text the service answered.
	/// </summary>
	public class WebResponse
	{
		public bool Success;
		public string ResponseText;

		public WebResponse(bool success, string responseText)
		{
			Success = success;
			ResponseText = responseText;
		}

		/// <summary>
		/// The "errorCode" a service put in its answer, or -1 when the answer holds none.
		/// </summary>
		public int GetVelrilixErrorCode()
		{
			try
			{
				Dictionary<string, object> reply = JSONHelper.ParseLegacy(ResponseText) as Dictionary<string, object>;
				if (reply != null && reply.ContainsKey("errorCode") && reply["errorCode"] != null)
				{
					return Convert.ToInt32(reply["errorCode"]);
				}
			}
			catch (Exception)
			{
			}
			return -1;
		}
	}
}
