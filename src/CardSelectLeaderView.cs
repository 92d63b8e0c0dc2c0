/*
 * Leaderboard row that shows a leader's rank and score and gives the base class the leader's
 * Facebook id for its profile styling.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSelectLeaderView : FriendListViewItem {

	public BPText rank;
	
	protected override string FacebookId
	{
		get
		{
			return leader.facebookId;
		}
	}
	
	public LeaderboardData.Leader leader{ get; set; }
	
	public void SetLeader(LeaderboardData.Leader leader)
	{
		this.leader = leader;

		rank.SetText(this.leader.rank.ToString(), false, false);
		title.SetText(this.leader.score.ToString(), false, false);
		
		Setup();
	}
	
	protected override void Update ()
	{

	}
	
	public override void Start ()
	{

	}
	
	public override void ApplyFacebookUserDataStyle(FacebookUserData data)
	{	
		// Unity's equality check treats a destroyed component as null, so a callback that arrives
		// after destruction returns here.
		if(this == null) {
			return;
		}
		
		base.ApplyFacebookUserDataStyle(data);
		// Writes the score again after the base styling, so the title ends up showing the score.
		title.SetText(leader.score.ToString(), false, false);
	}
}
