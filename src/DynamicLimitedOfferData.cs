/*
 * Holds the configuration of one limited-time offer, including its display text and icon entries.
 * It also gives lazily resolved access to the player inventory and the offer's reward group. The
 * banked-item methods are virtual hooks: their defaults do nothing, and hasSufficientBankedItems
 * reports true, so offer types override what they need.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analytics;


/// <summary>
/// Display settings for one icon shown on an offer, such as image, badge text and a multiplier.
/// </summary>
public class DynamicIcon
{
    public string name;
    public string IconImage;
    public bool ShowBadge;
    public string SavingsValue;
    public string Type;
    public string Quantity;
    public string BadgeBig_Text;
    public string BadgeSmall_Text;
    public string Big_Text;
    public string Small_Text;
    public float multiplier;
}

public class DynamicLimitedOfferData
{
    /// <summary>
    /// Starts with an empty icon list; traits is left unassigned.
    /// </summary>
    public DynamicLimitedOfferData()
    {
        icons = new List<DynamicIcon>();
    }

    public int id;
    public string name;
    public string groupName;
    public bool active;
    public int versionId;
    public string BGImage; 
    public string HudImage;
    public bool ShowBadge;
    public string Price;
    public string SavingsValue;
    public string Description_Text;
    public string Price_Text;
    public string Time_Text;
    public string BadgeBig_Text;
    public string BadgeSmall_Text;
    public string productRefName;
    public string VirtualCurrency;

    public List<DynamicIcon> icons;
    public Dictionary<string, object> traits;

    public bool acceptedLTO;

    //JSON doesn't have these values
    public DateTime userStart;
    public DateTime userEnd;
    public int recordId;

    public int duration = 48; //Duration in Hours.
    public string buttonAction;
    public string buttonReference;
    public int iteration;
    public string rewardGroupName;
    public DynamicLimitedOfferPrefabType prefabType;

    private InventoryController m_inventory;
    /// <summary>
    /// Fetched from the network data controller on first use. Only a non-null result is cached, so
    /// a missing inventory is looked up and warned about again on each access.
    /// </summary>
    public InventoryController inventory
    {
        get
        {
            if ( m_inventory != null ) { return m_inventory; }
            m_inventory = BingoPop.Get().networkDataController.Inventory;
            if ( m_inventory == null )
            {
                Debug.LogWarning( "Error inventory not present in DynamicLimitedOfferData!" );
            }
            return m_inventory;
        }
    }

    private RewardGroup m_rewardGroup;
    /// <summary>
    /// Resolved by rewardGroupName from the reward-groups data source on first use. Only a found
    /// group is cached, so a missing one is looked up and warned about on every access.
    /// </summary>
    public RewardGroup rewardGroup
    {
        get
        {
            if( m_rewardGroup != null ) { return m_rewardGroup; }
            NDRewardGroups rg = BingoPop.Get().networkDataController.GetDataSource( BPNetworkDataController.kRewardGroupsDsName ) as NDRewardGroups;
            m_rewardGroup = rg.GetRewardGroup(rewardGroupName);
            if(m_rewardGroup == null)
            {
                Debug.LogWarning("Error reward group not present in DynamicLimitedOfferData!");
            }
            return m_rewardGroup;
        }
    }

    public virtual void UpdateBankedItem( string itemName, int quantity )
    {
    }
    public virtual void DeleteOldIterationItems()
    {
    }
    public virtual void AwardBankedItems()
    {
    }
    /// <summary>
    /// Default true, so offers without banking are never blocked by this check.
    /// </summary>
    public virtual bool hasSufficientBankedItems()
    {
        return true;
    }
    public virtual void ShowNotEnoughBankedWindow( Action onConfirm = null, Action onCancel = null )
    {

    }
    public virtual void ShowBankedRedeemWindow()
    {

    }
}
