using System;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Core.Web;

namespace Velrilix.Library.Web
{
	/// <summary>
	/// Sends the game's requests to its server in coroutines and reports each result to its caller,
	/// after the response handlers have read it.
	/// </summary>
	public class VelrilixWebController
	{
		private static VelrilixWebController s_instance;

		private IVelrilixWebConfig m_config;
		private Func<bool> m_isOnline;
		private List<Action<VelrilixRequest>> m_beforeResponseHandlers = new List<Action<VelrilixRequest>>();
		private List<Action<VelrilixRequest>> m_afterResponseHandlers = new List<Action<VelrilixRequest>>();

		public VelrilixWebController(IVelrilixWebConfig config, Func<bool> isOnline)
		{
			m_config = config;
			m_isOnline = isOnline;
			s_instance = this;
		}

		public static VelrilixWebController Get()
		{
			return s_instance;
		}

		public IVelrilixWebConfig Config
		{
			get { return m_config; }
		}

		/// <summary>
		/// Called with every response before the caller's callback.
		/// </summary>
		public void AddBeforeResponseHandler(Action<VelrilixRequest> handler)
		{
			m_beforeResponseHandlers.Add(handler);
		}

		/// <summary>
		/// Called with every response after the caller's callback.
		/// </summary>
		public void AddAfterResponseHandler(Action<VelrilixRequest> handler)
		{
			m_afterResponseHandlers.Add(handler);
		}

		/// <summary>
		/// Sends a request to path (relative to the configured host, or a full URL). complete gets
		/// false when the network is off, the server cannot be reached, it answers with an error status,
		/// or a JSON reply was asked for and none came.
		/// </summary>
		public void Send(string path, VelrilixRequestType requestType, Dictionary<string, object> parameters, Action<bool, VelrilixRequest> complete = null, Dictionary<string, string> headers = null, bool parseJSONResponse = false)
		{
			VelrilixRequest request = new VelrilixRequest(m_config.Host, path ?? string.Empty, requestType, parameters, headers, parseJSONResponse);
			VelrilixSubroutineController.StartCoroutine(Run(request, complete));
		}

		private IEnumerator Run(VelrilixRequest request, Action<bool, VelrilixRequest> complete)
		{
			if (m_isOnline != null && !m_isOnline())
			{
				request.Error = "No network connection";
			}
			else
			{
				yield return request.Run();
			}

			foreach (Action<VelrilixRequest> handler in m_beforeResponseHandlers)
			{
				handler(request);
			}

			bool success = !request.HasError();
			if (!success)
			{
				UnityEngine.Debug.Log("VelrilixWebController: " + request.m_requestType + " " + request.m_Url + " failed: " + request.Error);
			}
			else if (m_config.Success != null)
			{
				m_config.Success(request);
			}

			if (complete != null)
			{
				complete(success, request);
			}

			foreach (Action<VelrilixRequest> handler in m_afterResponseHandlers)
			{
				handler(request);
			}
		}
	}
}
