/*
 * Caches one club's pending join requests on top of Cache. A fresh cache answers at once with OK.
 * Otherwise the callback is queued and, unless a query is already running, one request is sent.
 * When it returns, every queued callback gets the same code and response. The queue and
 * in-progress flag are then reset so the next expired read sends again.
 */
using Velrilix.Core;
using System;
using System.Collections.Generic;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Library.Clubs
{
    public class ClubJoinRequests : Cache<ClubJoinRequestData>
    {
        private ClubsController.GetUserIDFunc getUserID;
        private ClubUserDataFactory userDataFactory;
        private Action<WebRequest> webInterfaceCB;
        private string endpoint;
        private string clubID;

        /// <summary>
        /// Guards against parallel queries; set when a request is sent and cleared only in its
        /// response handler.
        /// </summary>
        private bool queryInProgress = false;
        private List<Action<ClubResponseCode, ClubJoinsResponse>> callbackQueue = new List<Action<ClubResponseCode, ClubJoinsResponse>>();

        public ClubJoinRequests(string endpoint, string clubID, ClubsController.GetUserIDFunc getUserID,
            ClubUserDataFactory clubUserDataFactory, Action<WebRequest> webInterfaceCB,
            VelrilixTimeController timeController, int lifetimeInSeconds = 5) : base(timeController, lifetimeInSeconds)
        {
            this.endpoint = endpoint;
            this.clubID = clubID;
            this.getUserID = getUserID;
            this.userDataFactory = clubUserDataFactory;
            this.webInterfaceCB = webInterfaceCB;
        }

        public void GetJoinRequests(Action<ClubResponseCode, ClubJoinsResponse> onComplete)
        {
            if (IsExpired())
            {
                QueryJoinRequests(onComplete);
            }
            else
            {
                if (onComplete != null)
                {
                    // Wraps the cached list in a new response object, since callers expect the
                    // same shape as a live reply.
                    ClubJoinsResponse cachedResult = new ClubJoinsResponse();
                    cachedResult.requests = Data;
                    onComplete(ClubResponseCode.OK, cachedResult);
                }
            }
        }

        private void QueryJoinRequests(Action<ClubResponseCode, ClubJoinsResponse> onComplete)
        {
            // Null callbacks are not queued, but a query is still sent and refreshes the cache.
            if (onComplete != null)
            {
                callbackQueue.Add(onComplete);
            }
            if (queryInProgress)
            {
                return;
            }

            queryInProgress = true;

            // The acting user's ID goes out as adminUserId.
            ClubJoinsRequest request = new ClubJoinsRequest(clubID, getUserID(), endpoint,
            delegate (WebResponse response, WebRequest originalRequest)
            {
                // On failure, callbacks get Unknown and a null response, and the cache is left as
                // is so the next expired read retries.
                ClubJoinsResponse resp = null;
                ClubResponseCode respCode = ClubResponseCode.Unknown;
                if (response.Success)
                {
                    resp = JSONHelper.Parse<ClubJoinsResponse>(response.ResponseText);
                    foreach (ClubJoinRequestData joinRequestData in resp.requests)
                    {
                        if (userDataFactory != null)
                        {
                            joinRequestData.clubUserData = userDataFactory.DecodeUserData(joinRequestData.userData);
                        }
                    }
                    respCode = resp.GetResponseCode();
                    CacheData(resp.requests);
                }
                else
                {
                    UnityEngine.Debug.LogError("Error in QueryJoinRequests: " + response.ResponseText);
                }

                // Handle callback for all the queued requests with the latest body
                for (int i = 0; i < callbackQueue.Count; i++)
                {
                    // The loop re-reads Count, so a callback that queues another request during
                    // this pass is run here with the same result.
                    callbackQueue[i](respCode, resp);
                }
                callbackQueue.Clear();
                queryInProgress = false;
            });

            webInterfaceCB(request);
        }
    }
}
