using System;
using System.Collections.Generic;

namespace Velrilix.Core
{
	/// <summary>
	/// A request to one of the game's services (reference data, inventory, clubs, scoreboards, ...),
	/// sent by the game's WebSend; OnComplete gets the response. POST unless a subclass says GET.
	/// </summary>
	public class WebRequest
	{
		public string endpointUrl;
		public VelrilixRequestType sendType = VelrilixRequestType.POST;
		public Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		public Dictionary<string, object> m_headers = new Dictionary<string, object>();
		public Action<WebResponse, WebRequest> OnComplete;

		public WebRequest(string endpoint, Action<WebResponse, WebRequest> onComplete)
		{
			endpointUrl = endpoint;
			OnComplete = onComplete;
		}
	}
}
