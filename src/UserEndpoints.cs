/*
 * Holds user endpoint strings, some grouped into nested network-data, gifting and command-queue
 * holders. ParseEndpoints fills them from a dictionary keyed by server names, storing each value's
 * ToString text. Of NetworkDataEndpoints, only QueryFacebookShareImages, QueryReferenceData,
 * AssetPacks and QueryLocalModifiers are filled here.
 */
using System.Collections.Generic;
public class UserEndpoints
{
	public string Tutorial;
	public string User;	
	public string CensusInfo;
	public string AcknowledgeAnnouncements;
	public string GetPurchases;
	public string Inventory;
	public string ReportJackpotWin;
    public string QueryForHumanJackpot;
	public string Atomic;
	public NetworkDataEndpoints NetworkData = new NetworkDataEndpoints();
	public GiftingEndpoints Gifting = new GiftingEndpoints();
	public CommandQueueEndpoints CommandQueue = new CommandQueueEndpoints();
	public string ValidateReceipt;
	public string IAPs;
	public string UnclaimedPurchases;
	public string RegisterPurchase;
	public string CancelPurchases;
    public string FacebookProfiles;
    public string friendsProgress;
	
	/// <summary>
	/// Assigns each field from one key, for example "this" to User and "info" to CensusInfo. An
	/// absent key overwrites the field with null.
	/// </summary>
	public void ParseEndpoints(Dictionary<string, object> node)
	{
		Tutorial = GetValue("tutorial", node);
        NetworkData.QueryFacebookShareImages = GetValue("facebook_share_images", node);
		NetworkData.QueryReferenceData = GetValue("reference_data", node);
		NetworkData.AssetPacks = GetValue("asset_packs", node);
        Gifting.Sent = GetValue("send_gifts", node);
        Gifting.Received = GetValue("receive_gifts", node);
        Gifting.Reward = GetValue("reward_gifts", node);
        CensusInfo = GetValue("info", node);
        User = GetValue("this", node);
        friendsProgress = GetValue("friends_progress", node);
        NetworkData.QueryLocalModifiers = GetValue("local_modifiers", node);
		Inventory = GetValue("inventory", node);
        // These two are guarded, so an absent key keeps the earlier value instead of setting null.
        if(node.ContainsKey("ack_announcements") )AcknowledgeAnnouncements = GetValue("ack_announcements", node);
		if(node.ContainsKey("get_purchases") )GetPurchases = GetValue("get_purchases", node);
		ReportJackpotWin = GetValue("report_jackpot", node);
        QueryForHumanJackpot = GetValue("query_for_human_jackpot", node);
		CommandQueue.Query = GetValue("get_commands", node);
		CommandQueue.Acknowledge = GetValue("ack_commands", node);
		Atomic = GetValue("atomic", node);
		ValidateReceipt = GetValue("validate_receipt", node);
		IAPs = GetValue("get_iap_data", node);
		UnclaimedPurchases = GetValue("unclaimed_purchases", node);
		RegisterPurchase = GetValue("register_purchase_request", node);
		CancelPurchases = GetValue("cancel_purchase_requests", node);
        FacebookProfiles = GetValue("facebook_profiles", node);
	}
	
	/// <summary>
	/// Returns null for a missing key. A present key must not map to null, or ToString throws.
	/// </summary>
	private string GetValue(string key, Dictionary<string, object> node)
	{
		if(node.ContainsKey(key))
		{
			return(node[key].ToString());
		}
		return null;
	}
	
	/// <summary>
	/// Most fields here are not set by ParseEndpoints. They stay null unless assigned elsewhere.
	/// </summary>
	public class NetworkDataEndpoints 
	{
		public string QueryModes;
		public string QueryStages;
		public string QueryOfflineBotTiming;
		public string QueryLevelRequirements;
		public string QueryLevelBonuses;
		public string QueryCollections;
		public string QueryThemes;
		public string QueryFeatures;
        public string QueryFacebookShareImages;
		public string QueryGameSettings;
		public string QueryPurchaseScales;
		public string QueryReferenceData;
		public string QueryDynamicOffers;
		public string QueryRewardGroups;
		public string QueryLocalModifiers;
		public string QueryCherryConverter;
		public string QueryRewardDistributors;
        public string QueryRiggedGames;
        public string QueryJackpotEvents;
		public string QueryGoals;
		public string QueryHudIcons;
		public string AssetPacks;
	}
	
    public class GiftingEndpoints
    {
        public string Sent;
        public string Received;
        public string Reward;
    }

    public class CommandQueueEndpoints
    {
        public string Query;
        public string Acknowledge;
    }
}
