/*
 * Keeps the player's gift state in three observable collections and syncs it with three server
 * endpoints given at construction. QueryReceivedGifts and QueryRecentlySentGifts fetch lists:
 * received gifts are merged into receivedGifts, and sent gifts replace recentlySentGifts.
 * OpenGifts and RewardGifts post gift data, and a successful reward starts another received-gifts
 * query. SendGiftsWithFacebook first sends a Facebook app request, then posts the ids Facebook
 * reports to the sent endpoint, and the reply replaces recentlySentGifts.
 * attemptingToSendToFacebookIDs gains ids when a send starts and loses them when it fails, or for
 * accepted ids when it succeeds; totalReceivedGifts follows receivedGifts.Count through a change
 * handler.
 */
using Velrilix.Core.Extensions;
using Velrilix.Library.Web;
using System.Collections.Generic;
using UnityEngine;
using System;
using Velrilix.Core;
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Specialized;

public class BPGifting
{
	private const float REQUEST_RETRY_DELAY = 2.0f;
    private const float QUERY_INTERVAL = 300f;

	private string receivedGiftsUrl;
	private string sentGiftsUrl;
    private string rewardGiftsUrl;

    // This data is used to hijack the PromoDetails screen
    public int totalReceivedGifts = 0;
	
	/// <summary>
	/// The collections are created before Configure because Configure calls Clear on them when a
	/// URL differs from the stored one. The stored URLs start as null, so any non-null URL counts
	/// as different here.
	/// </summary>
	public BPGifting(string receivedGifts, string sentGifts, string rewardGifts)
	{
		this.receivedGifts = new ObservableCollection<ReceivedGiftData>();
		recentlySentGifts = new ObservableCollection<RecentlySentGiftData>();
		attemptingToSendToFacebookIDs = new ObservableCollection<string>();
		Configure(receivedGifts,sentGifts,rewardGifts);

        totalReceivedGifts = 0;
        this.receivedGifts.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add, remove and clear of receivedGifts, so the count always matches.
            // For example, three new gifts added to an empty list leave it at 3.
            totalReceivedGifts = this.receivedGifts.Count;
        };
	}

	public ObservableCollection<ReceivedGiftData> receivedGifts { get; private set; }
    public ObservableCollection<RecentlySentGiftData> recentlySentGifts { get; private set; }
    public ObservableCollection<string> attemptingToSendToFacebookIDs { get; private set;}

	/// <summary>
	/// Stores each endpoint. A changed received or sent URL also empties the matching collection,
	/// so entries from the old endpoint are not kept. The reward URL has no collection to reset.
	/// </summary>
	void Configure(string receivedGiftsUrl, string sentGiftsUrl, string rewardGiftsUrl)
	{
		if(this.receivedGiftsUrl != receivedGiftsUrl) 
		{
			receivedGifts.Clear();
			this.receivedGiftsUrl = receivedGiftsUrl;
		}

		if(this.sentGiftsUrl != sentGiftsUrl) 
		{
			recentlySentGifts.Clear();
			this.sentGiftsUrl = sentGiftsUrl;
		}

        if (this.rewardGiftsUrl != rewardGiftsUrl)
        {
            this.rewardGiftsUrl = rewardGiftsUrl;
        }
	}

	public void QueryReceivedGifts()
	{
        // With no URL, no request is made and receivedGifts is left unchanged.
        if (string.IsNullOrEmpty(receivedGiftsUrl))
        {
            return;
        }

        Action<bool, VelrilixRequest> onReceivedGiftsRequestComplete = delegate(bool success, VelrilixRequest request)
		{
			if(!success)
			{
				Debug.Log("Received Gifts request failed " + request.Error + " url " + request.m_Url);
		    } 
		    else 
		    {
		    	Debug.Log("Received Gifts request successful " + request.Text);
		    	
				// The reply is ignored unless its m_Path equals the stored received-gifts URL.
				if(request.m_Path != receivedGiftsUrl) return;

			    // the server can send us the same gift twice.
			    // earlier this was protected against by having the gift ids as the dict key to the request.json,
			    // but the server now always gives us a list for the request.json, so we have to check manually that
			    // we don't process the same gift multiple times
			    foreach(Dictionary<string,object> jsonGift in (List<object>)request.json)
			    {
			    	// The reply must be a JSON list of objects, because the casts above throw
			    	// InvalidCastException inside the callback otherwise.
			    	ReceivedGiftData receivedGiftData = ParseReceivedGift(jsonGift);
			    	ReceivedGiftData existingGiftData = null;
			    	// Gifts added earlier in this same loop are also checked. For example, with
			    	// existing id 7 and reply ids [5, 5, 7], only the first 5 is added. Gifts that
			    	// are no longer in the reply stay in the list.
			    	foreach(ReceivedGiftData giftData in receivedGifts)
			    	{
			    		if(giftData.giftId == receivedGiftData.giftId)
			    		{
			    			existingGiftData = giftData;
			    			break;
			    		}
			    	}
			    	if(existingGiftData==null)	// we don't already have this gift
			    	{
						// Each Add raises CollectionChanged, which updates totalReceivedGifts.
						receivedGifts.Add(receivedGiftData);
				    }
				}
		    }
		};
		VelrilixWebController.Get().Send(receivedGiftsUrl,VelrilixRequestType.GET,new Dictionary<string, object> {},onReceivedGiftsRequestComplete,null,true);
	}
	
	/// <summary>
	/// gift_id and sender_facebook_id are read unconditionally, so a missing key throws
	/// KeyNotFoundException. Every other field is set only when it is present and non-null;
	/// otherwise it keeps whatever dataToFill already held.
	/// </summary>
	ReceivedGiftData ParseReceivedGift(Dictionary<string, object> node, ReceivedGiftData dataToFill)
	{
		dataToFill.giftId = Convert.ToInt32(node["gift_id"]);
		dataToFill.senderFacebookId = node["sender_facebook_id"].ToString();
		if(node.ContainsKeyAndValueNotNull("sender_name")) dataToFill.senderName = node["sender_name"].ToString();
		if(node.ContainsKeyAndValueNotNull("currency")) dataToFill.currency = node["currency"].ToString();
		if(node.ContainsKeyAndValueNotNull("amount")) dataToFill.amount = Convert.ToInt32(node["amount"]);
		if(node.ContainsKeyAndValueNotNull("image_name")) dataToFill.imageName = node["image_name"].ToString();
		if(node.ContainsKeyAndValueNotNull("description")) dataToFill.description = node["description"].ToString();
		if(node.ContainsKeyAndValueNotNull("description_localized")) dataToFill.descriptionLocalized = node["description_localized"].ToString();
		if(node.ContainsKeyAndValueNotNull("description_localized_pluralized")) dataToFill.descriptionLocalizedPluralized = node["description_localized_pluralized"].ToString();
		
		return dataToFill;
	}
	
	ReceivedGiftData ParseReceivedGift(Dictionary<string,object> node) 
	{
		// A new object is filled here, so absent optional fields keep ReceivedGiftData's defaults.
		return ParseReceivedGift(node,new ReceivedGiftData());
	}
	
	/// <summary>
	/// completion runs when there is no URL, after a failed request, and after a success whose path
	/// matches. Because of the return below, a success whose path differs skips it.
	/// </summary>
	public void QueryRecentlySentGifts(Action completion = null)
	{
        if (string.IsNullOrEmpty(sentGiftsUrl))
        {
            if (completion != null)
            {
                completion();
            }

            return;
        }

        Action<bool, VelrilixRequest> onSentGiftsRequestComplete = delegate(bool success, VelrilixRequest request)
        {
            if (success)
            {
                Debug.Log("Sent Gifts request successful " + request.Text);

                // Returning here skips both the update and completion.
                if (request.m_Path != sentGiftsUrl)
                {
                    return;
                }

                UpdateRecentlySentGifts((List<object>)request.json);
            }
            else
            {
                Debug.Log("Sent Gifts request failed " + request.Error + " url " + request.m_Url);
            }

            if (completion != null)
            {
                completion();
            }
        };

        VelrilixWebController.Get().Send(sentGiftsUrl, VelrilixRequestType.GET, new Dictionary<string, object> { }, onSentGiftsRequestComplete, null, true);
	}

    /// <summary>
    /// Replaces the whole list with the server's. Clear raises a reset before the adds. Each entry
    /// needs recipient_facebook_id and send_again_at, and send_again_at is converted to float.
    /// </summary>
    void UpdateRecentlySentGifts(List<object> response)
    {
        recentlySentGifts.Clear();
        foreach (Dictionary<string, object> jsonRecentlySentGift in response)
        {
            recentlySentGifts.Add(new RecentlySentGiftData()
            {
                facebookId = jsonRecentlySentGift["recipient_facebook_id"].ToString(),
                sendAgainAt = Convert.ToSingle(jsonRecentlySentGift["send_again_at"])
            });
        }
    }
	
	/// <summary>
	/// Posts a body such as {"gifts":[{"gift_id":12},{"gift_id":40}]} to the received-gifts URL.
	/// onFinish gets the success flag and the same list that was passed in. The response body is
	/// not read, receivedGifts is not changed here, and onFinish is called without a null check.
	/// </summary>
	public void OpenGifts(List<ReceivedGiftData> giftsToOpen, Action<bool,List<ReceivedGiftData>> onFinish)
	{
        ArrayList giftsToOpenArrayList = new ArrayList();
        foreach (ReceivedGiftData giftToOpen in giftsToOpen)
        {
            giftsToOpenArrayList.Add(new Dictionary<string, object> { { "gift_id", giftToOpen.giftId} });
        }
        
        Dictionary<string,object> data = new Dictionary<string, object> { { "gifts", giftsToOpenArrayList} };

        VelrilixWebController.Get().Send(receivedGiftsUrl,VelrilixRequestType.POST,data,delegate(bool succcess, VelrilixRequest request)
		{
			onFinish(succcess, giftsToOpen);
		},null,true);
	}

    /// <summary>
    /// Linear scan by facebookId, returning true at the first match.
    /// </summary>
    public bool RecentlySentGiftTo(string facebookId)
    {
        foreach (RecentlySentGiftData giftData in recentlySentGifts)
        {
            if (giftData.facebookId == facebookId)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Same scan as RecentlySentGiftTo, returning the first matching entry or null.
    /// </summary>
    public RecentlySentGiftData GetRecentlySentGiftData(string facebookId)
    {
        foreach (RecentlySentGiftData giftData in recentlySentGifts)
        {
            if (giftData.facebookId == facebookId)
            {
                return giftData;
            }
        }
        return null;
    }
	
	void LogGiftReceive(ReceivedGiftData gift)
	{
	}

    /// <summary>
    /// One recipient from the sent-gifts reply. sendAgainAt holds send_again_at as a float and is
    /// not interpreted in this class.
    /// </summary>
    public class RecentlySentGiftData
    {
        public string facebookId;
        public float sendAgainAt;
    }

    /// <summary>
    /// Flow: authentication check, ids marked as attempting, Facebook app request, then
    /// SendGiftsAcrossServer with the ids Facebook reports. Server success calls onSuccess with
    /// those ids; any failure along the way calls onFailure.
    /// </summary>
    public void SendGiftsWithFacebook(string[] facebookIds, Action<List<string>> onSuccess = null, Action onFailure = null)
    {
        // When not authenticated, neither callback runs and attemptingToSendToFacebookIDs is left
        // untouched.
        if (BingoPop.Get().authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
        {
            Debug.Log("Attempting to make a Facebook AppRequest call without being authenticated!");
            return;
        }

        // track facebook requests in order to disable the UI buttons in the gift decision screen
        // this should stop multiple gifts from being sent, especially on lower framerate devices
        foreach (string facebookId in facebookIds)
        {
            // Ids are added before the request starts. A repeated id is added once per occurrence.
            attemptingToSendToFacebookIDs.Add(facebookId);
        }

        Action<List<string>> onRequestSuccess = delegate(List<string> acceptedFacebookIds)
        {
            if (onSuccess != null)
            {
                // onSuccess runs before the accepted ids are removed, so it still sees them in
                // attemptingToSendToFacebookIDs.
                onSuccess(acceptedFacebookIds);
            }
            foreach (string acceptedFacebookId in acceptedFacebookIds)
            {
                attemptingToSendToFacebookIDs.Remove(acceptedFacebookId);
            }
        };

        Action onRequestFailure = delegate()
        {
            if (onFailure != null)
            {
                onFailure();
            }
            // On failure, every requested id is removed, not only those Facebook reported.
            foreach (string facebookId in facebookIds)
            {
                attemptingToSendToFacebookIDs.Remove(facebookId);
            }
        };

        // The localized template has a {0} placeholder, which is filled with the sender's full
        // name.
        string message = LM.Text("BP#{0} would like to send you a Gift");
        message = string.Format(message, BingoPop.Get().userController.facebookUserData.fullName);

        Facebook.Unity.FB.AppRequest(message, facebookIds, null, null, null, string.Empty, string.Empty,
        delegate(Facebook.Unity.IAppRequestResult result)
        {
            if (result == null)
            {
                Debug.Log("The facebook request was null!");
                onRequestFailure();
                return;
            }

            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log(result.Error);
                onRequestFailure();
                return;
            }
            else if (result.To == null)
            {
                onRequestFailure();
                return;
            }
            else
            {
                // put all the facebook ids that we got from our request into a list
                List<string> acceptedFacebookIds = new List<string>();
                // Each entry of result.To is turned into an id string with ToString.
                foreach (var facebookIdObj in result.To)
                {
                    acceptedFacebookIds.Add(facebookIdObj.ToString());
                }

                // An empty recipient list is treated as a failure, and nothing is posted to the
                // server.
                if (acceptedFacebookIds.Count == 0)
                {
                    Debug.Log("Facebook request gave empty response.");
                    onRequestFailure();
                    return;
                }

                // Only the ids Facebook reported are posted, and the wrapped callbacks handle the
                // cleanup.
                SendGiftsAcrossServer(acceptedFacebookIds, onRequestSuccess, onRequestFailure);
            }
        });
    }

    void SendGiftsAcrossServer(List<string> facebookIds, Action<List<string>> onSuccess, Action onFailure)
    {
        // The body is {"recipients":[id, ...]}.
        ArrayList recipients = new ArrayList(facebookIds.ToArray());
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            {"recipients", recipients}
        };

        VelrilixWebController.Get().Send(sentGiftsUrl, VelrilixRequestType.POST, data,
            delegate(bool success, VelrilixRequest request)
            {
                if (success)
                {
                    // The reply is parsed as a sent-gift list and replaces recentlySentGifts
                    // before onSuccess runs. Both callbacks are invoked without null checks.
                    UpdateRecentlySentGifts((List<object>)request.json);
                    onSuccess(facebookIds);
                }
                else
                {
                    onFailure();
                }
            }, 
        null, true);
    }
    /// <summary>
    /// The caller's dictionaries are posted unchanged under "gifts" to the reward URL. Both
    /// callbacks are optional.
    /// </summary>
    public void RewardGifts(List<Dictionary<string, object>> giftsToReward, System.Action onSuccess = null, System.Action onFailure = null)
    {
        var data = new Dictionary<string, object>
        {
            {"gifts",new ArrayList(giftsToReward.ToArray())}
        };

        VelrilixWebController.Get().Send(rewardGiftsUrl, VelrilixRequestType.POST, data,
            delegate(bool success, VelrilixRequest request) 
            {
                if (success)
                {
                    // Pull down the next batch of gifts
                    QueryReceivedGifts();

                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }
                else
                {
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                }
            },
            null, true);
    }
}
