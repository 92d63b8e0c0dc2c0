using Velrilix.Core;

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.Jingot
{
  // Basic wrapper to add the default jingot params
  public class JingotWebRequest : WebRequest
  {
    private const string mc_sFiltersParam = "filter_criteria";
    private const string mc_sAppVersionParam = "app_version";

    private Dictionary<string, string> m_nestedParams;


    public JingotWebRequest(string endpoint,
                            Action<WebResponse, WebRequest> onComplete) :
      base(endpoint, onComplete)
    {
      // The server is expecting the groups in the "filter_criteria" field
      m_nestedParams = new Dictionary<string, string>();
      m_nestedParams[mc_sAppVersionParam] = UnityEngine.Application.version;
      // Extra parameters sit nested under filter_criteria. Here only the running build's app
      // version is added, and later writes to m_nestedParams land in the same nested entry.
      m_parameters[mc_sFiltersParam] = m_nestedParams;
    }
  }
}
