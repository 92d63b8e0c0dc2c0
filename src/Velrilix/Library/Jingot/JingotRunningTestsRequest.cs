/*
 * Builds a GET request for the given endpoint, setting the base parameter table to null and
 * passing onComplete to the base request.
 */
using Velrilix.Core;

using System;

namespace Velrilix.Library.Jingot
{
  public class JingotRunningTestsRequest : WebRequest
  {

    public JingotRunningTestsRequest(string endpoint,
                                     Action<WebResponse, WebRequest> onComplete) :
      base(endpoint, onComplete)
    {
      this.m_parameters = null;
      sendType = VelrilixRequestType.GET;
    }

  }
}
