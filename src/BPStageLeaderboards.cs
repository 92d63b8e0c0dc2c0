/*
 * Keeps one StageLeaderboardData per stage, keyed by stageRef, and fills it from a POST to a
 * configurable leaderboard URL. GetLeaderboardData is the entry point: it creates the cache entry
 * first. QueryLeaderboardForStage then allows one request per stage per minute, can load the
 * friends list first, and sends the request built by MakeLeaderboardRequest. The response is
 * parsed into the same cached object, board by board, so a caller holding the returned object sees
 * it change once the request completes. Changing the URL through Configure queries again every
 * stage already cached.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using LeaderboardData;
using MiniJSON;
using UnityEngine;
using Velrilix.Core.Extensions;
using Velrilix.Core;
using Velrilix.Core.Web;

public class BPStageLeaderboards {
    /// <summary>
    /// Cap on entries per world or friends list; ParseLeaderboardBoard copies it to a local and may
    /// raise that copy by one to make room for the player's own entry.
    /// </summary>
    public const int maxNumberOfDisplayedLeaders = 25;

    private string leaderboardsUrl;

    /// <summary>
    /// QueryLeaderboardForStage reads this by key without checking, so an entry for the stage must
    /// exist before any query.
    /// </summary>
    private Dictionary<string, StageLeaderboardData> leaderboardData;

    public BPStageLeaderboards(string leaderboardsUrl) {
        this.leaderboardData = new Dictionary<string, StageLeaderboardData>();
        this.Configure(leaderboardsUrl);
    }

    /// <summary>
    /// Acts only when the URL actually changes; during construction the cache is still empty, so no
    /// query is sent then.
    /// </summary>
    private void Configure(string leaderboardsUrl) {
        if (this.leaderboardsUrl != leaderboardsUrl) {
            this.leaderboardsUrl = leaderboardsUrl;

            foreach (StageLeaderboardData leaderboard in this.leaderboardData.Values) {
                // Each cached stage is looked up again by its key; these queries still pass the
                // one-minute throttle, so a stage fetched recently is not sent again.
                this.QueryLeaderboardForStage(BingoPop.Get().stages.GetStageByStageRef(leaderboard.stageKey));
            }
        }
    }

    /// <summary>
    /// Precondition: leaderboardData already holds stage.stageRef. completion runs once on every
    /// path except a successful response whose path no longer matches the current URL.
    /// </summary>
    private void QueryLeaderboardForStage(Stage stage, bool ensureFriendsList = false, Action completion = null) {
        if (stage.leaderboardBoards.Count == 0) {
            Debug.LogWarning("WARNING: Requested leaderboards without specifying any board types (ex. daily, weekly, all). Key: " + stage.stageRef);
            if (completion != null) {
                completion();
            }
            return;
        }

        // Throttle: if this stage was stamped less than a minute ago, no request is made and
        // completion runs at once with the cached data, e.g. stamped at 10:00:30 and asked again
        // at 10:01:10 means skipped.
        if (DateTime.Now < this.leaderboardData[stage.stageRef].lastUpdated.AddMinutes(1.0d)) {
            if (completion != null) {
                completion();
            }

            return;
        }

        // The stamp is set before sending, so a failed or discarded request also holds off another
        // attempt for a minute.
        this.leaderboardData[stage.stageRef].lastUpdated = DateTime.Now;
        this.leaderboardData[stage.stageRef].RegisterBoards(stage.leaderboardBoards);

        if (!string.IsNullOrEmpty(this.leaderboardsUrl)) {
            Action<bool, VelrilixRequest> completeAction = (bool success, VelrilixRequest request) => {
                if (success) {
                    // A response for a URL that Configure has since replaced is discarded.
                    if (request.m_Path != this.leaderboardsUrl) {
                        return;
                    }
                    // Recreates the entry if it was removed or nulled while the request was in
                    // flight.
                    if (!this.leaderboardData.ContainsKey(stage.stageRef) || this.leaderboardData[stage.stageRef] == null) {
                        this.leaderboardData[stage.stageRef] = new StageLeaderboardData(stage.stageRef);
                    }
                    if (request.json != null) {
                        this.ParseLeaderboardData((Dictionary<string, object>)request.json, this.leaderboardData[stage.stageRef]);
                    }
                } else {
                    Debug.LogWarning("Leaderboard " + stage.stageRef + " request failed " + request.Error + " url " + request.m_Url);
                }

                if (completion != null) {
                    completion();
                }
            };

            // With ensureFriendsList and no friends loaded yet, the friends query runs first so
            // friend ids go into the request; the leaderboard request is sent whether or not that
            // query succeeded.
            if (ensureFriendsList && BingoPop.Get().facebookGraph.friends.Count == 0) {
                BingoPop.Get().facebookGraph.QueryFriendsList((bool success, List<FacebookUserData> friends) => {
                    this.MakeLeaderboardRequest(stage, completeAction);
                });
            }
            else {
                this.MakeLeaderboardRequest(stage, completeAction);
            }
        }
        else {
            Debug.LogWarning("Did not query leaderboards because the endpoint was not set up.");
            if (completion != null) {
                completion();
            }
        }
    }

    private void MakeLeaderboardRequest(Stage stage, Action<bool, VelrilixRequest> completeAction) {
        // Only the ids of friends currently loaded are sent; with none loaded the list is empty.
        var friends = new System.Collections.ArrayList();
        foreach (var friend in BingoPop.Get().facebookGraph.friends) {
            friends.Add(friend.id);
        }
        var requestParams = new Dictionary<string, object>
            {
                {"user_id", BingoPop.Get().userController.UserID},
                {"friends", friends},
                {"boards", stage.leaderboardBoards},
                {"name", stage.leaderboard},
                {"category", stage.leaderboardCategory},
                {"stage", stage.stageRef}
            };
        VelrilixWebController.Get().Send(this.leaderboardsUrl, VelrilixRequestType.POST, requestParams, completeAction);

    }

    /// <summary>
    /// Returns the cached object at once, possibly still empty. The first call for a stage queries;
    /// later calls query only with forceQuery, still subject to the one-minute throttle, and
    /// otherwise just run completion. forceFriends is passed on as ensureFriendsList.
    /// </summary>
    public StageLeaderboardData GetLeaderboardData(Stage stage, bool forceQuery = false, bool forceFriends = false, Action completion = null) {
        if (!this.leaderboardData.ContainsKey(stage.stageRef)) {
            // Created before querying because QueryLeaderboardForStage reads the entry by key.
            this.leaderboardData[stage.stageRef] = new StageLeaderboardData(stage.stageRef);
            this.QueryLeaderboardForStage(stage, forceFriends, completion);
        }
        else if (forceQuery) {
            this.QueryLeaderboardForStage(stage, forceFriends, completion);
        }
        else if(completion != null){
            completion();
        }

        return this.leaderboardData[stage.stageRef];
    }

    /// <summary>
    /// Merges one board node (last leader, self, world list, friends list, rewards, end date) into
    /// the board of that name, creating the board the first time. The leader lists are rebuilt only
    /// when HasLeaderboardCollectionChanged reports a difference from their current contents.
    /// </summary>
    private void ParseLeaderboardBoard(Dictionary<string, object> node, string boardName, StageLeaderboardData leaderboardData) {
        LeaderboardBoardData board;
        if (leaderboardData.leaderboardBoardData.ContainsKey(boardName)) {
            board = leaderboardData.leaderboardBoardData[boardName];
        }
        else {
            board = new LeaderboardBoardData();
            leaderboardData.leaderboardBoardData.Add(boardName, board);
        }

        int maxNumberOfDisplayedLeaders = BPStageLeaderboards.maxNumberOfDisplayedLeaders;

        if(node.ContainsKeyAndValueNotNull("last_leader")) {
            board.lastLeader = this.ParseLeader(node["last_leader"]);
        }

        if (node.ContainsKeyAndValueNotNull("you")) {
            board.selfLeader = this.ParseLeader(node["you"]);
        }
        else if(BingoPop.Get().authenticator.IsFacebookConnected()) {
            board.selfLeader = BPLeaderboards.GetUnrankedSelfLeader();
        }

        bool worldLeaderboardChanged = false;
        if (node.ContainsKeyAndValueNotNull("world")) {
            worldLeaderboardChanged = this.HasLeaderboardCollectionChanged(board.worldLeaders, (List<object>)node["world"]);
        }

        if (worldLeaderboardChanged) {
            board.worldLeaders.Clear();

            var worldLeaderboard = (List<object>)node["world"];

            if (board.selfLeader != null) {
                // A player ranked above 4 (e.g. rank 10), or unranked, is pinned first and the
                // local cap rises to 26, so the list holds self plus up to 25 world entries; for
                // ranks 1 to 4 only the server's entries are listed.
                if (board.selfLeader.rank > 4 || board.selfLeader.unranked) {
                    maxNumberOfDisplayedLeaders += 1;
                    board.worldLeaders.Add(board.selfLeader);
                }
            }

            foreach (var item in worldLeaderboard) {
                Leader leader = this.ParseLeader(item);
                if(leader != null) {
                    // The first test stops additions at the cap and the second ends the loop once
                    // it is reached; null entries are skipped and don't count.
                    if (board.worldLeaders.Count < maxNumberOfDisplayedLeaders) {
                        board.worldLeaders.Add(leader);
                    }

                    if(board.worldLeaders.Count >= maxNumberOfDisplayedLeaders) {
                        break;
                    }
                }
            }
        }
        else if (board.selfLeader != null) {  
            if (node.ContainsKeyAndValueNotNull("world")) {
                if(((List<object>)node["world"]).Count == 0) {
                    board.worldLeaders.Clear();
                    board.worldLeaders.Add(board.selfLeader);
                }
            }
            else {
                board.worldLeaders.Clear();
                board.worldLeaders.Add(board.selfLeader);
            }
        }

        bool friendsLeaderboardChanged = false;
        if (node.ContainsKeyAndValueNotNull("friends")) {
            friendsLeaderboardChanged = this.HasLeaderboardCollectionChanged(board.friendLeaders, (List<object>)node["friends"]);
            if (friendsLeaderboardChanged) {
                board.friendLeaders.Clear();

                var friendLeaderboard = (List<object>)node["friends"];

                // Self goes first provisionally; the loop below may move it to its rank position.
                if (board.selfLeader != null) {
                    board.friendLeaders.Add(board.selfLeader);
                }

                // selfPlaced starts true when there is no self entry, so the placement tests never
                // read a null selfLeader.
                bool selfPlaced = board.selfLeader == null;

                foreach (var item in friendLeaderboard) {
                    Leader leader = this.ParseLeader(item);
                    if (leader != null) {
                        // The ranked self entry is placed before the first friend whose rank
                        // number is not smaller. Example: self rank 3, friends 1, 2, 4 gives
                        // [self,1,2]; at 4 the count is 3 and index 0 is self, so it is removed
                        // and the list ends [1,2,self,4]. With more than four entries already
                        // listed, the top copy stays and self appears twice.
                        if (board.selfLeader != null && !selfPlaced && board.selfLeader.rank <= leader.rank && !board.selfLeader.unranked) {
                            if (board.friendLeaders.Count <= 4
                                && board.friendLeaders[0].facebookId == board.selfLeader.facebookId ) {
                                board.friendLeaders.RemoveAt(0);
                            }
                            board.friendLeaders.Add(board.selfLeader);
                            selfPlaced = true;
                        }

                        if (board.friendLeaders.Count < maxNumberOfDisplayedLeaders) {
                            board.friendLeaders.Add(leader);
                        }

                        if (board.friendLeaders.Count >= maxNumberOfDisplayedLeaders) {
                            break;
                        }
                    }
                }

                // A ranked player below every friend is appended at the end, in addition to the
                // copy put first, even when the cap was reached.
                if (!selfPlaced && friendLeaderboard.Count > 0 && !board.selfLeader.unranked) {
                    board.friendLeaders.Add(board.selfLeader);
                    selfPlaced = true;
                }
            }
            else if (board.selfLeader != null && ((List<object>)node["friends"]).Count == 0) {
                board.friendLeaders.Clear();
                board.friendLeaders.Add(board.selfLeader);
            }
        }
        else if (board.selfLeader != null) {
            board.friendLeaders.Clear();
            board.friendLeaders.Add(board.selfLeader);
        }

        // Rewards are rebuilt on every parse. amounts[i] pairs with tiers[i], so tiers needs at
        // least as many entries as amounts; e.g. amounts [500,100] with tiers {1..1} and {2..10}
        // give 500 for rank 1 and 100 for ranks 2 to 10.
        board.rewards.Clear();
        if (node.ContainsKeyAndValueNotNull("rewards") && node["rewards"].ToString() != "null") {
            Dictionary<string, object> rewards = (Dictionary<string, object>)node["rewards"];
            if (rewards.ContainsKeyAndValueNotNull("amounts") && rewards.ContainsKeyAndValueNotNull("tiers")) {
                List<object> rs = (List<object>)rewards["amounts"];
                List<object> ts = (List<object>)rewards["tiers"];
                List<RewardInfo> rewardsToAdd = new List<RewardInfo>();
                for (int i = 0; i < rs.Count; i++) {
                    rewardsToAdd.Add(new RewardInfo {
                        amount = Convert.ToInt32(rs[i]),
                        rangeUpper = Convert.ToInt32(((Dictionary<string, object>)ts[i])["range_upper"]),
                        rangeLower = Convert.ToInt32(((Dictionary<string, object>)ts[i])["range_lower"])
                    });
                }

                board.rewards.InsertRange(rewardsToAdd);
            }
        }

        if (node.ContainsKeyAndValueNotNull("end_date")) {
            // end_date is read as Unix seconds.
            board.endTime = BingoPop.Get().m_time.UnixSecondsSinceEpochToDateTime(Convert.ToDouble(node["end_date"]));
        }
    }

    /// <summary>
    /// Reads the display label, then only the boards listed on the stage; other keys in the
    /// response are ignored, and each board value must be a JSON object.
    /// </summary>
    private void ParseLeaderboardData(Dictionary<string, object> node, StageLeaderboardData data) {
        if (node.ContainsKeyAndValueNotNull("quantity_label")) {
            data.quantityLabel = node["quantity_label"].ToString();
        }

        Stage stage = BingoPop.Get().stages.GetStageByStageRef(data.stageKey);
        for (int i = 0; i < stage.leaderboardBoards.Count; i++) {
            if (node.ContainsKey(stage.leaderboardBoards[i])) {
                this.ParseLeaderboardBoard((Dictionary<string, object>)node[stage.leaderboardBoards[i]], stage.leaderboardBoards[i], data);                
            }
        }
    }

    /// <summary>
    /// Reports a change if the counts differ or any position has another facebook_id or score; each
    /// new entry must be an object holding both keys.
    /// </summary>
    private bool HasLeaderboardCollectionChanged(ObservableCollection<Leader> currentLeaderboard, List<object> newLeaderboard) {
        if (currentLeaderboard.Count != newLeaderboard.Count) {
            return true;
        }

        for (int i = 0; i < currentLeaderboard.Count; i++) {
            if (currentLeaderboard[i].facebookId != ((Dictionary<string, object>)newLeaderboard[i])["facebook_id"].ToString() ||
                currentLeaderboard[i].score != Convert.ToInt32(((Dictionary<string, object>)newLeaderboard[i])["score"].ToString())) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null for null or a value whose string form is "null"; callers skip such entries.
    /// </summary>
    private Leader ParseLeader(object node) {
        if (node == null || node.ToString() == "null") {
            return null;
        }

        var thisNode = (Dictionary<string, object>)node;
        return new Leader() {
            rank = thisNode.AsInt("rank"),
            score = thisNode.AsInt("score"),
            facebookId = thisNode.AsString("facebook_id"),
            dauberImage = thisNode.AsString("dauber")
        };
    }
}
