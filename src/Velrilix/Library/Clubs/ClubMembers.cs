/*
 * Caches one club's member list on top of Cache, with the same queue-and-single-request scheme as
 * the join-request cache. Each reply, success or failure, is stored with CacheData and delivered
 * to every queued callback. The queue is then cleared and the in-progress flag reset. Failed
 * replies produce an empty list with code Unknown.
 */
using Velrilix.Core;
using System;
using System.Collections.Generic;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Library.Clubs
{
    public class ClubMembers : Cache<ClubMemberData>
    {
        private ClubUserDataFactory userDataFactory;
        private Action<WebRequest> webInterfaceCB;
        private string endpoint;
        private string clubID;

        private bool queryInProgress = false;
        private List<Action<ClubResponseCode, List<ClubMemberData>>> callbackQueue = new List<Action<ClubResponseCode, List<ClubMemberData>>>();

        public ClubMembers(string endpoint, string clubID,
            ClubUserDataFactory clubUserDataFactory, Action<WebRequest> webInterfaceCB,
            VelrilixTimeController timeController, int lifetimeInSeconds = 5) : base(timeController, lifetimeInSeconds)
        {
            this.endpoint = endpoint;
            this.clubID = clubID;
            this.userDataFactory = clubUserDataFactory;
            this.webInterfaceCB = webInterfaceCB;
        }

        public void GetMemberData(Action<ClubResponseCode, List<ClubMemberData>> onComplete)
        {
            if (IsExpired())
            {
                QueryClubMembers(onComplete);
            }
            else
            {
                if (onComplete != null)
                {
                    // Hands back the cached list object itself, so changes a caller makes to it
                    // show up for later readers.
                    onComplete(ClubResponseCode.OK, Data);
                }
            }
        }

        private void QueryClubMembers(Action<ClubResponseCode, List<ClubMemberData>> onComplete)
        {
            // Null callbacks are queued too; the handler skips them with a null-conditional call.
            callbackQueue.Add(onComplete);
            if (queryInProgress)
            {
                return;
            }

            queryInProgress = true;

            ClubMembersRequest request = new ClubMembersRequest(clubID, endpoint,
            delegate (WebResponse response, WebRequest originalRequest)
            {
                ClubResponseCode respCode = ClubResponseCode.Unknown;
                // Starts empty so callers always receive a non-null list, even on failure.
                List<ClubMemberData> result = new List<ClubMemberData>();
                ClubMembersresponse resp = null;
                if (response.Success)
                {
                    resp = JSONHelper.Parse<ClubMembersresponse>(response.ResponseText);
                    respCode = resp.GetResponseCode();
                }
                else
                {
                    UnityEngine.Debug.LogError("Error in QueryClubMembers: " + response.ResponseText);
                    respCode = ClubResponseCode.Unknown;
                }

                // Members are copied into result only from a parsed body; each entry's userData is
                // decoded when a factory is set.
                if (resp != null)
                {
                    respCode = resp.GetResponseCode();
                    for (int i = 0; i < resp.members.Count; i++)
                    {
                        if (userDataFactory != null)
                        {
                            resp.members[i].clubUserData = userDataFactory.DecodeUserData(resp.members[i].userData);
                        }
                        result.Add(resp.members[i]);
                    }
                }

                // Runs on failure too, so the empty list and a new timestamp replace earlier data;
                // with a positive lifetime, reads inside it then see an empty list with OK.
                CacheData(result);

                // Handle callback for all the queued requests with the latest body
                for (int i = 0; i < callbackQueue.Count; i++)
                {
                    callbackQueue[i]?.Invoke(respCode, result);
                }
                callbackQueue.Clear();

                // Reset after the callbacks, so a callback that reads again during the loop joins
                // this pass instead of sending a new request.
                queryInProgress = false;
            });

            webInterfaceCB(request);
        }
    }
}
