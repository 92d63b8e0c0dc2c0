/*
 * Requests goals from the server for a given user level and builds a goal store from the reply.
 * The level starts at -1, which keeps ReadyForQueries false until QueryForUpdatedGoals sets it and
 * starts a query. The level is then sent as the "user_level" query parameter. The inventory passed
 * to Initialize is handed to every goal and store this class creates, so Initialize should come
 * before any store is built. Goals whose item traits fail to initialize are left out of the store.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using Velrilix.Library.PopInventory;
using Velrilix.Framework.Casual.Goals;

public class NDGoals : BPNetworkData
{
    private InventoryController m_inventory;
    /// <summary>
    /// -1 marks that no level has been given yet; see ReadyForQueries.
    /// </summary>
    private int m_userLevel = -1;
     
    /// <summary>
    /// m_inventory is assigned first, so any store that GenerateEmptyData or ProcessJSON builds
    /// from then on is initialized with it.
    /// </summary>
    public void Initialize( InventoryController inventory )
    {
        m_inventory = inventory;
        Initialize( );
    }

    /// <summary>
    /// Re-initializes the current active store with the given inventory and this object, casting
    /// the active data directly.
    /// </summary>
    public void InitializeDataStore( InventoryController inventory )
    {
        ( ( NDGoalsStore )GetActiveData( ) ).Initialize( inventory, this );
    }

    public override string GetDataName()
    {
        return "nd_goals";
    }

    /// <summary>
    /// Starts from the base parameters, or from a new dictionary when the base returns null, and
    /// adds the stored level.
    /// </summary>
    protected override Dictionary<string, object> GetExtraQueryParams()
    {
        Dictionary<string, object> queryParams = base.GetExtraQueryParams();
        if ( queryParams == null )
            queryParams = new Dictionary<string, object>( );
        queryParams.Add("user_level", m_userLevel);
        return queryParams;
    }

    public override bool ReadyForQueries( )
    {
        if ( !base.ReadyForQueries( ) )
        {
            return false;
        }
        else
        {
            return m_userLevel >= 0;
        }
    }

    /// <summary>
    /// The level stays stored after the query, so later ReadyForQueries checks keep passing with
    /// it.
    /// </summary>
    public void QueryForUpdatedGoals( int userLevel, Action<NetworkDataObject, bool> onComplete )
    {
        m_userLevel = userLevel;
        QueryServer( onComplete );
    }

    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> responseDict = response as Dictionary<string, object>;
        if ( responseDict == null )
        {
            return false;
        }

        if ( !responseDict.ContainsKey( "goals" ) )
        {
            return false;
        }
        
        return true;
    }

    protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
    {
        NDGoalsStore newStore;
        newDataStore = newStore = new NDGoalsStore();
        newStore.Initialize( m_inventory, this );

        Dictionary<string, object> responseDict = response as Dictionary<string, object>;
        List<object> goalsList = responseDict["goals"] as List<object>;
        foreach (Dictionary<string, object> goalNode in goalsList)
        {
            GoalData goalData = new GoalData( ); 
            goalData.Initialize( m_inventory );
            goalData.goalName           = goalNode.AsString( "goal_name", "invalid" );
            goalData.readableName       = goalNode.AsString( "readable_name", "invalid" );
            // Unrecognized or missing lengths map to GoalLength.Invalid.
            goalData.goalLength         = GetCategoryFromString( goalNode.AsString( "goal_length", string.Empty ) );
            goalData.unlockLevel        = goalNode.AsInt( "unlock_level", goalData.unlockLevel );
            goalData.amountRequired     = goalNode.AsInt( "goal_amount_required", goalData.amountRequired );
            goalData.rewardGroupName    = goalNode.AsString( "reward_group_name", goalData.rewardGroupName );
            goalData.iconPath           = goalNode.AsString( "icon_path", string.Empty );
            goalData.metadataItem       = goalNode.AsString( "goal_metadata_item", string.Empty );

            goalData.rewardsScales = new Dictionary<string, float>( );

            // Each reward_scales entry maps an item name to a scale. A missing item gives an empty
            // name and a missing scale gives 0.
            foreach ( Dictionary<string, object> reward in ( List<object> )goalNode["reward_scales"] )
            {
                string item = reward.AsString( "item", string.Empty );
                float scale = reward.AsFloat( "scale", 0f );
                goalData.rewardsScales.Add( item, scale );
            }

            // A missing expiry passes the string form of DateTime.MinValue. When
            // InitializeItemTraits returns false, the goal is not added.
            if ( !goalData.InitializeItemTraits( goalNode.AsString( "expiry_timestamp", DateTime.MinValue.ToString( ) ) ) )
            {
                continue;
            }

            // String is initialized in InitializeItemTraits, and item traits are required to get the goal data string to initialize.
            string desc = goalNode.AsString( "goal_description", string.Empty ).Replace( "#", goalData.amountRequired.ToString( ) );
            goalData.goalDescription = desc;

            newStore.m_goals.Add(goalData);
        }

        return true;
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        NDGoalsStore goalStore = new NDGoalsStore( );
        goalStore.Initialize( m_inventory, this );
        return goalStore;
    }

    /// <summary>
    /// Matches without regard to letter case after ToLower, e.g. "WeeklyGoal" gives
    /// GoalLength.Weekly.
    /// </summary>
    private GoalLength GetCategoryFromString( string categoryString )
    {
        switch ( categoryString.ToLower() )
        {
            case "dailygoal":       return GoalLength.Daily;
            case "weeklygoal":      return GoalLength.Weekly;
            case "alltimegoal":     return GoalLength.AllTime;
            default:                return GoalLength.Invalid;
        }
    }

    public NDGoalsStore GetActiveStore()
    {
        return( NDGoalsStore )GetActiveData( );
    }
}
