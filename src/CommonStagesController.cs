/*
 * Builds the friend markers shown on the stage paths. After the base views are set up, it either
 * uses the friends-progress map already held by the lobby controller or, when that controller says
 * a refresh is due, requests a new one. A refresh queries the friends list, posts the ids of
 * friends who have the game installed to the server's friends-progress endpoint, and groups the
 * returned friends by the stage their level has reached. For each pair of stages with different
 * unlock levels, up to three grouped friends are drawn at random and handed to the stage view as
 * markers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class CommonStagesController : StagesController
{
	public GameObject friendProgressPrefab;
	/// <summary>
	/// Set before the friends-list query and cleared as soon as its callback runs, so it guards
	/// only that step, not the later server post.
	/// </summary>
	private bool FacebookQueryActive = false;
	
	public override void InitializeStageViews()
	{
		base.InitializeStageViews();

		if(!FacebookQueryActive)
		{
			GetFriendsProgress();
		}
	}

	private void GetFriendsProgress()
	{
		if(BingoPop.Get().lobbyController.ShouldRequestFriendsProgress())
		{
			// Timestamped before the request so repeated initialisation doesn't start another one;
			// each failure path resets it so the next initialisation retries.
			BingoPop.Get().lobbyController.UpdateFriendsProgressUpdateTime();
			FacebookQueryActive = true;
			
			BingoPop.Get().facebookGraph.QueryFriendsList((success, friendsList) =>
            {
				FacebookQueryActive = false;
				
                if (!success)
                {
					Debug.Log("StagesController::FB.QueryFriendsList Failed to get friends from facebook.");
					// The callback can run after the shared game instance is gone, so that
					// instance is checked before the reset.
					if(BingoPop.Get() != null)
					{
						BingoPop.Get().lobbyController.ResetFriendsProgressUpdateTime();
					}
					
                    return;
                }
				
				ArrayList installedFriends = new ArrayList();
				// Reads the friend list stored on facebookGraph rather than the list passed to the
				// callback.
				foreach (FacebookUserData friend in BingoPop.Get().facebookGraph.friends)
				{
					if(friend.installed == true)
					{
						installedFriends.Add(friend.id);
					}
				}
				
				var args = new Dictionary<string, object>()
                {
                    { "friends", installedFriends }
                };

				Velrilix.Library.Web.VelrilixWebController.Get().Send(
						BingoPop.Get().userController.Endpoints.friendsProgress,
						Velrilix.Core.VelrilixRequestType.POST,
						args,
						(bool success2, Velrilix.Library.Web.VelrilixRequest request) =>
						{
							if (!success2)
							{
								Debug.Log("StagesController::AddFriendIconsToProgress Failed to get friend icons from server. " + request.Error);
								BingoPop.Get().lobbyController.ResetFriendsProgressUpdateTime();
								return;
							}
							
							// Uses Unity's destroyed-object check: if this component was destroyed
							// while the request was pending, nothing is parsed or placed.
							if(this)
							{
								ParseFriendsProgress((Dictionary<string, object>)request.json);
								AddFriendIconsToProgress();
							}
							else
							{
								Debug.Log("StagesController::GetFriendsProgress  this == null");
							}
						});
            });
		}
		else if(this)
		{
			AddFriendIconsToProgress();
		}
		else
		{
			Debug.Log("StagesController::GetFriendsProgress  this == null");
		}
	}
	
    /// <summary>
    /// Replaces the whole map. Each friend is filed under the unlock value of the stage just before
    /// the first stage whose unlock value exceeds the friend's level. Example with unlock values 1,
    /// 5, 10: level 7 stops at 10 and is filed under 5. A friend below the first stage's unlock
    /// value, or at or beyond the last one, is not filed.
    /// </summary>
    public void ParseFriendsProgress(Dictionary<string, object> node)
    {
		BingoPop.Get().lobbyController.friendsProgressMap = new Dictionary<int, List<FriendProgress>>();
		List<Stage> allStages = BingoPop.Get().stages.AllStages(lobbyKey);
		SortStages(ref allStages);
		
        // The cast throws if the response has no "friends" list of dictionaries.
        foreach (Dictionary<string, object> friend in ((List<object>)node["friends"]))
        {
			FriendProgress newFriend = ParseFriend(friend);
			
			int level = BingoPop.Get().levelRequirements.GetLevelForXP(newFriend.xp);

			for (int i = 0; i < allStages.Count; i++)
			{
				Stage stage = allStages[i];
				if (level < stage.m_unlockValue && i > 0)
				{
					if (!BingoPop.Get().lobbyController.friendsProgressMap.ContainsKey(allStages[i-1].m_unlockValue))
					{
						BingoPop.Get().lobbyController.friendsProgressMap.Add(allStages[i-1].m_unlockValue, new List<FriendProgress>());
					}
					
					BingoPop.Get().lobbyController.friendsProgressMap[allStages[i-1].m_unlockValue].Add(newFriend);
					break;
				}
			}
        }
		
		BingoPop.Get().lobbyController.UpdateFriendsProgressUpdateTime();
    }
	
	private FriendProgress ParseFriend(Dictionary<string, object> friend)
	{
		FriendProgress progress = new FriendProgress();
		
		// Both keys are required; a missing key throws and stops the parse.
		progress.facebookID = friend["facebook_id"].ToString();
		progress.xp = System.Convert.ToInt32(friend["xp"]);
		
		return progress;
	}

	/// <summary>
	/// Walks neighbouring stage views and rebuilds each one's markers from the cached map. It
	/// returns early if the map or the views are not there.
	/// </summary>
	private void AddFriendIconsToProgress ()
	{
		if(BingoPop.Get().lobbyController.friendsProgressMap == null)
		{
			return; 
		}
		
		if(stageViews == null)
		{
			return;	
		}

		for(int i = 0; i < stageViews.Count - 1; i++)
		{
			StageView stage = stageViews[i];
			StageView nextStage = stageViews[i+1];
			
			if(stage == null || nextStage == null)
			{
				Debug.Log("StagesController::AddFriendIconsToProgress  stage == null || nextStage == null");
				// A null view ends the whole pass, not just this pair.
				return;
			}
			
			//Only add stuff on stages that will display a complete progress.
			if(nextStage.m_stage.m_unlockValue == stage.m_stage.m_unlockValue)
			{
				continue;
			}

			stage.ClearFriendsProgress();
			
			if(BingoPop.Get().lobbyController.friendsProgressMap.ContainsKey(stage.m_stage.m_unlockValue))
			{
				// Copied so that removing the picked friends leaves the cached map intact.
				List<FriendProgress> availablefriendsProgress = new List<FriendProgress>(BingoPop.Get().lobbyController.friendsProgressMap[stage.m_stage.m_unlockValue]);
				List<FriendProgress> friendsProgress = new List<FriendProgress>();
				
				if(availablefriendsProgress == null)
				{
					Debug.Log("StagesController::AddFriendIconsToProgress  availablefriendsProgress == null");
				}
				
				//Pick three random ones
				while(friendsProgress.Count < 3 && availablefriendsProgress.Count > 0)
				{
					int randomIndex = UnityEngine.Random.Range(0, availablefriendsProgress.Count);
					
					friendsProgress.Add(availablefriendsProgress[randomIndex]);
					availablefriendsProgress.RemoveAt(randomIndex);
				}
				
				//Sort them
				friendsProgress.Sort(delegate(FriendProgress x, FriendProgress y) 
				{ 
				    return x.xp.CompareTo(y.xp); 
				});
				
				int count = 0;
				foreach(var fp in friendsProgress)
				{
					GameObject fpGO = Instantiate(friendProgressPrefab) as GameObject;
					
					// Every second marker (2nd, 4th…) is turned 180° about z.
					if(count % 2 != 0)
					{
						fpGO.transform.Rotate(0,0,180);
					}
					
					BPProfilePicture picSprite = fpGO.GetComponentInChildren<BPProfilePicture>();
					picSprite.SetFacebookId(fp.facebookID, true);

					stage.AddFriendsProgress(fpGO, fp.xp);
					
					count++;
				}
				
			}
		}
	}
}
