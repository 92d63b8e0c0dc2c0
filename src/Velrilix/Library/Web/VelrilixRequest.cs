using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Library.Web
{
	/// <summary>
	/// One call to the game server: what is sent, and the text, headers, parsed JSON and error that
	/// came back.
	/// </summary>
	public class VelrilixRequest
	{
		public delegate void ConfigureRequestParameters(VelrilixRequest request, ref Dictionary<string, object> parameters);

		/// <summary>
		/// When set, every request is authenticated the legacy way: CONFIGURE_REQUEST_PARAMETERS adds the
		/// install token and user id to its parameters before it is sent.
		/// </summary>
		public static bool bUseLegacyAuthentication = false;
		public static ConfigureRequestParameters CONFIGURE_REQUEST_PARAMETERS;

		public string m_Path;
		public string m_Url;
		public VelrilixRequestType m_requestType;
		public Dictionary<string, object> m_parameters;
		public Dictionary<string, string> m_headers;
		public bool m_bParseJSON;

		public string Text;
		public string Error;
		public object json;
		public Dictionary<string, string> ResponseHeaders;

		public VelrilixRequest(string host, string path, VelrilixRequestType requestType, Dictionary<string, object> parameters, Dictionary<string, string> headers, bool parseJSON)
		{
			m_Path = path;
			m_Url = (path.StartsWith("http://") || path.StartsWith("https://")) ? path : host.TrimEnd('/') + "/" + path.TrimStart('/');
			m_requestType = requestType;
			m_parameters = parameters;
			m_headers = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
			m_bParseJSON = parseJSON;
		}

		public bool HasError()
		{
			return !string.IsNullOrEmpty(Error);
		}

		public VelrilixRequest Clone()
		{
			return (VelrilixRequest)MemberwiseClone();
		}

		/// <summary>
		/// Sends the request over HTTP and waits for the reply. GET parameters go in the query string,
		/// POST parameters as a JSON body.
		/// </summary>
		public IEnumerator Run()
		{
			if (bUseLegacyAuthentication && CONFIGURE_REQUEST_PARAMETERS != null)
			{
				CONFIGURE_REQUEST_PARAMETERS(this, ref m_parameters);
			}

			WWW www;
			if (m_requestType == VelrilixRequestType.GET)
			{
				www = new WWW(m_Url + QueryString(), null, m_headers);
			}
			else
			{
				m_headers["Content-Type"] = "application/json";
				www = new WWW(m_Url, Encoding.UTF8.GetBytes(JSONHelper.ToJson(m_parameters ?? new Dictionary<string, object>())), m_headers);
			}
			yield return www;

			Error = www.error;
			Text = www.text;
			ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (www.responseHeaders != null)
			{
				foreach (KeyValuePair<string, string> header in www.responseHeaders)
				{
					ResponseHeaders[header.Key] = header.Value;
				}
			}

			if (m_bParseJSON && !HasError() && !string.IsNullOrEmpty(Text))
			{
				try
				{
					json = JSONHelper.ParseLegacy(Text);
				}
				catch (Exception e)
				{
					Error = "Invalid JSON in response: " + e.Message;
				}
			}
		}

		private string QueryString()
		{
			if (m_parameters == null || m_parameters.Count == 0)
			{
				return string.Empty;
			}

			StringBuilder query = new StringBuilder(m_Url.Contains("?") ? "&" : "?");
			foreach (KeyValuePair<string, object> parameter in m_parameters)
			{
				if (query.Length > 1)
				{
					query.Append('&');
				}
				string value = (parameter.Value == null || parameter.Value is string) ? (string)parameter.Value : JSONHelper.ToJson(parameter.Value);
				query.Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
			}
			return query.ToString();
		}
	}
}
