using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Core;

namespace Velrilix.Library.ReferenceData.DataProviders
{
    /// <summary>
    /// Asks the server for the current reference data: a GET of the host URL with the wanted depot
    /// names (comma separated) and the player's test groups (JSON object), through the game's web send.
    /// </summary>
    public class NetworkProvider : DataProvider
    {
        private string m_hostURL;
        private Action<WebRequest> m_webSend;

        public NetworkProvider(string hostURL, Action<WebRequest> webSend)
        {
            m_hostURL = hostURL;
            m_webSend = webSend;
        }

        public override void Load(List<string> depots, Dictionary<string, string> testGroups, Action<bool, string> onComplete)
        {
            WebRequest request = new WebRequest(m_hostURL, (WebResponse response, WebRequest sent) =>
            {
                if (!response.Success)
                {
                    UnityEngine.Debug.LogError("NetworkProvider: reference data query failed: " + response.ResponseText);
                }
                onComplete(response.Success, response.ResponseText);
            });
            request.sendType = VelrilixRequestType.GET;
            request.m_parameters["depots"] = string.Join(",", depots);
            if (testGroups != null)
            {
                request.m_parameters["test_groups"] = JsonConvert.SerializeObject(testGroups);
            }
            m_webSend(request);
        }
    }
}
