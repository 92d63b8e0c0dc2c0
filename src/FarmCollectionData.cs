/*
 * Runs a farming mini-game on top of a collection, keeping each plot's state as two custom traits
 * on one metadata inventory item: a crop reference or "empty", and the UTC time the crop finishes.
 * Buying writes both traits and spends points. Harvesting after the finish time grants the crop's
 * reward group plus progress and marks the plot empty. A buyout sets the finish time to the epoch
 * for a per-minute price. Crops unlock as the progress item reaches their scaled unlock quantity.
 * The inventory field must be set, through ProcessDataUpdate, before any plot method runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analytics;

/// <summary>
/// Static settings for one crop type, matched to plots by reference.
/// </summary>
public class FarmCropData
{
  public string reference = string.Empty;
  public string displayName = string.Empty;
  public string storeImagePath = string.Empty;
  public string prefabPath = string.Empty;
  public string[] growthImages = { string.Empty };

  /// <summary>
  /// 129600 seconds is 36 hours.
  /// </summary>
  public int growTime = 129600; // In seconds.
  public int purchaseCost;
  /// <summary>
  /// Progress needed to unlock, scaled by the collection's pointsScaleFactor and rounded up.
  /// </summary>
  public int unlockQuantity;
  /// <summary>
  /// Amount of the collection's progress item granted on harvest.
  /// </summary>
  public int progressQuantity;
  public string completionRewardGroup;
  /// <summary>
  /// Points charged per minute of growing time skipped by a buyout.
  /// </summary>
  public float buyoutMultiplier = 1.5f;
}

public class FarmCollectionData : CollectionData
{
  /// <summary>
  /// Type trait value meaning a plot holds no crop; a missing or empty trait is treated the same
  /// way.
  /// </summary>
  public static string PlotTypeEmpty = "empty";

  public string plotImage = string.Empty;
  public string summaryDisplayName = "bucks";
  public string pointsItemImage = string.Empty;
  public string progressItemImage = string.Empty;

  public string plotsMetadataItemName = string.Empty;

  public List<FarmCropData> farmCropDatas = new List<FarmCropData>();
  public int plotCount; // The total number of plots available for planting.
  /// <summary>
  /// Used by every plot method; null until ProcessDataUpdate or direct assignment sets it.
  /// </summary>
  public InventoryController inventory; // The players inventory data.


  public void ProcessDataUpdate( InventoryController _inventory)
  {
    inventory = _inventory;
  }

  public bool IsCropUnlocked( FarmCropData cropData )
  {
    return GetProgressQuantity() >= GetScaledUnlockQuantity( cropData );
  }

  /// <summary>
  /// Null when the metadata item is unavailable, or when the trait is missing or not a string.
  /// </summary>
  public string GetPlotType( int plotIndex )
  {
    MetadataItem plotsMetadataItem = GetPlotsMetadataItem();
    if( plotsMetadataItem == null )
    {
      return null;
    }
    return plotsMetadataItem.CustomTrait( PlotTypeTraitKey( plotIndex ) ) as string;
  }

  /// <summary>
  /// Unlock quantity 40 with scale 1.3 gives 52.
  /// </summary>
  public int GetScaledUnlockQuantity( FarmCropData crop )
  {
    return Mathf.CeilToInt( crop.unlockQuantity * pointsScaleFactor );
  }

  public bool IsPlotFreeForPurchase( int plotIndex )
  {
    string plotType = GetPlotType( plotIndex );
    return string.IsNullOrEmpty( plotType ) || plotType == PlotTypeEmpty;
  }

  public bool HasEnoughResourcesForPurchase( FarmCropData crop )
  {
    return GetPointsQuantity() >= crop.purchaseCost;
  }

  public bool HasEnoughResourcesForBuyout( int plotIndex )
  {
    int cost = GetBuyoutCost( plotIndex );
    if( cost < 0 )
    {
      // there is no buyout cost for the given plot
      Debug.LogWarning( "Warning: checking buyout cost on invalid plot" );
      return false;
    }

    return GetPointsQuantity() >= cost;
  }

  /// <summary>
  /// Same walk as GetCurrentMountainTier: returns the first crop in list order whose unlock
  /// quantity is still above progress. If every crop is unlocked it returns the last crop; an empty
  /// list gives null.
  /// </summary>
  public FarmCropData GetCurrentCropTier()
  {
    int currentProgress = GetProgressQuantity();

    FarmCropData currentTier = null;
    for( int i = 0; i < farmCropDatas.Count; i++ )
    {
      currentTier = farmCropDatas[i];

      if( currentProgress < GetScaledUnlockQuantity( farmCropDatas[i] ) )
      {
        break;
      }
    }

    return currentTier;
  }

  /// <summary>
  /// Returns -1 for a free plot, a missing metadata item or an unknown crop. Otherwise the cost is
  /// minutes remaining times buyoutMultiplier, truncated. With 90 minutes left and multiplier 1.5
  /// the cost is 135. With 20 seconds left it is 0.5, truncated to 0 and then raised to 1. A crop
  /// already ready has negative time left and also costs 1.
  /// </summary>
  public int GetBuyoutCost( int plotIndex )
  {
    MetadataItem plotsMetadata = GetPlotsMetadataItem();
    if( plotsMetadata == null || IsPlotFreeForPurchase( plotIndex ) )
    {
      // there is no buyout cost for the given plot
      Debug.LogWarning( "Warning: farm buyout cost was invalid!!!" );
      return -1;
    }
    string plotType = GetPlotType( plotIndex );
    FarmCropData cropData = GetFarmCropByReference( plotType );
    if( cropData == null )
    {
      // plotType is corrupt
      Debug.LogWarning( "Warning: farm buyout cost was invalid!!!" );
      return -1;
    }

    TimeSpan timeLeft = GetTimeLeft( plotIndex );
    int currentCost = (int)( timeLeft.TotalMinutes * cropData.buyoutMultiplier );

    // cost is at least 1
    return Mathf.Max( 1, currentCost );
  }

  /// <summary>
  /// Fraction of growing time elapsed, clamped to 0..1. The start is derived as the stored finish
  /// time minus growTime, so with growTime 36 hours and 9 hours passed the result is 0.25. After a
  /// buyout the finish time is the epoch, which gives 1.
  /// </summary>
  public float GetTimeLeftLerp( int plotIndex, FarmCropData cropData )
  {
    MetadataItem plotsMetadataItem = GetPlotsMetadataItem();
    string plotTime = plotsMetadataItem.CustomTrait( PlotTimeTraitKey( plotIndex ) ) as string;

    DateTime now = BingoPop.Get().time.UtcNow();
    DateTime endTime = BingoPop.Get().time.StringToDateTime( plotTime, DateTime.UtcNow );
    DateTime startTime = endTime.AddSeconds(-cropData.growTime);

    TimeSpan currentTratedDuration = endTime - startTime;
    TimeSpan currentDuration = now - startTime;

    return Mathf.InverseLerp( 0,(float)currentTratedDuration.TotalSeconds, (float)currentDuration.TotalSeconds );
  }

  /// <summary>
  /// Negative once the finish time has passed, which is how harvest readiness is tested.
  /// </summary>
  public TimeSpan GetTimeLeft( int plotIndex )
  {
    MetadataItem plotsMetadataItem = GetPlotsMetadataItem();
    string plotTime = plotsMetadataItem.CustomTrait( PlotTimeTraitKey( plotIndex ) ) as string;

    DateTime now = BingoPop.Get().time.UtcNow();
    DateTime endTime = BingoPop.Get().time.StringToDateTime( plotTime, DateTime.UtcNow );

    TimeSpan timeLeft = endTime - now;
    return timeLeft;
  }

  /// <summary>
  /// All checks run before anything changes, so a failed call leaves traits and points untouched.
  /// The type trait is written first, then the finish time, then the cost is deducted and the
  /// purchase logged.
  /// </summary>
  public bool BuyCropInPlot( FarmCropData crop, int plotIndex )
  {
    MetadataItem plotsMetadata = GetPlotsMetadataItem();
    if( plotsMetadata == null || !HasEnoughResourcesForPurchase( crop ) || !IsPlotFreeForPurchase( plotIndex ) )
    {
      Debug.LogWarning( "Warning: BuyCropInPlot called for invalid plot!!!" );
      return false;
    }

    inventory.SetItemTrait( plotsMetadata, PlotTypeTraitKey( plotIndex ), crop.reference );
    // Stored as a string and read back through StringToDateTime by the timing methods.
    inventory.SetItemTrait( plotsMetadata, PlotTimeTraitKey( plotIndex ), BingoPop.Get().time.UtcNow().AddSeconds( crop.growTime ).ToString() );

    inventory.Transaction( pointsItemName, -crop.purchaseCost, "slot_type_purchased_payment", "slot_type_purchased" );
    LogCropPurchase( crop.reference, crop.purchaseCost, crop.growTime );
    return true;
  }

  /// <summary>
  /// Flags the icon when any plot is ready to harvest. It also flags it when an empty plot exists
  /// and held points plus points pending from unredeemed collectibles cover a threshold price. That
  /// threshold starts at 8 and is replaced by the cost of the last unlocked crop in the list
  /// costing more. With costs 8, 20 and 50 and only the first two unlocked, it becomes 20.
  /// </summary>
  public override bool ShouldShowNotificationIcon()
  {
    int points = GetPointsQuantity() + GetPotentialPointsQuantity();

    // cheapest seed cost
    int availabeCropCost = 8;
    for( int i = farmCropDatas.Count - 1; i >= 0; i-- )
    {
      if( !IsCropUnlocked( farmCropDatas[i] ) )
      {
        continue;
      }

      // found a more expensive crop
      if( farmCropDatas[i].purchaseCost > availabeCropCost )
      {
        availabeCropCost = farmCropDatas[i].purchaseCost;
        break;
      }
    }

    // Only plot indexes below plotCount are checked.
    for( int i = 0; i < plotCount; i++ )
    {
      string plotType = GetPlotType( i );
      if( string.IsNullOrEmpty( plotType ) || plotType == PlotTypeEmpty )
      {
        if( points >= availabeCropCost )
        {
          return true;
        }
      }
      else if( GetTimeLeft( i ).TotalSeconds <= 0 )
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Result of a harvest for display: the crop, plus the item and quantity of the first reward in
  /// its group.
  /// </summary>
  public class CropHarvestSummary
  {
    public string cropReference = string.Empty;
    public string rewardCurrency = string.Empty;
    public int rewardQuantity;
  }
  /// <summary>
  /// Awards the reward for the crop in the given plot once it has fully grown and marks the plot as empty.
  /// </summary>
  /// <returns>A CropHarvestSummary object summarising the results of the harvest.</returns>
  /// <param name="rewardGroups">Reward groups.</param>
  /// <param name="plotIndex">Plot index.</param>
  public CropHarvestSummary CollectRewardForCropInPlot( NDRewardGroups rewardGroups, int plotIndex )
  {
    MetadataItem plotsMetadata = GetPlotsMetadataItem();
    if( plotsMetadata == null || IsPlotFreeForPurchase( plotIndex ) )
    {
      Debug.LogWarning( "Warning: CollectRewardForCropInPlot called for invalid plot!!!!" );
      return null;
    }
    string plotTypeKey = PlotTypeTraitKey( plotIndex );
    string plotType = GetPlotType( plotIndex );
    FarmCropData cropData = GetFarmCropByReference( plotType );
    if( cropData == null )
    {
      Debug.LogWarning( "Warning: CollectRewardForCropInPlot called for invalid plot!!!!" );
      return null;
    }
    if( GetTimeLeft( plotIndex ).TotalSeconds > 0 )
    {
      Debug.LogWarning( "Warning: CollectRewardForCropInPlot called too early!!!" );
      return null;
    }
    RewardGroup rewardGroup = rewardGroups.GetRewardGroup( cropData.completionRewardGroup );
    if( rewardGroup == null )
    {
      Debug.LogWarning( "Warning: CollectRewardForCropInPlot had invalid rewardgroup reference!!!" );
      return null;
    }

    List<Reward> rewards = rewardGroup.GetRewards();
    Dictionary<string, int> rewardTransactions = new Dictionary<string, int>();
    // for the return summary only, the main reward is the first in the group
    string resultRewardCurrency = null;
    int resultRewardQuantity = 0;
    for( int i = 0; i < rewards.Count; i++ )
    {
      int rewardQuantity = rewards[i].GetQuantity();
      if( i == 0 )
      {
        resultRewardCurrency = rewards[i].ItemName;
        resultRewardQuantity = rewardQuantity;
      }

      // Dictionary.Add throws if the same item name appears twice in the group.
      rewardTransactions.Add( rewards[i].ItemName, rewardQuantity );
    }


    // Perform the reward
    inventory.Transaction( rewardTransactions, "slot_type_harvest_reward", "slot_type_harvested" );
    inventory.Transaction( progressItemName, cropData.progressQuantity, "slot_type_harvest_reward", "slot_type_harvested" );

    // Generate a summary
    CropHarvestSummary summary = new CropHarvestSummary();
    summary.cropReference = cropData.reference;
    summary.rewardCurrency = resultRewardCurrency;
    summary.rewardQuantity = resultRewardQuantity;

    //Clear the progress trait so we know this slot can be refilled
    inventory.SetItemTrait( plotsMetadata, plotTypeKey, PlotTypeEmpty );

    // Only the type trait is reset; the old finish time stays until the next purchase overwrites
    // it.
    return summary;
  }

  /// <summary>
  /// Checks validity and funds, then sets the finish time to the epoch so GetTimeLeft turns
  /// negative and the crop can be harvested at once. The remaining time is read before the
  /// overwrite so the analytics event records what was skipped.
  /// </summary>
  public bool BuyoutCropInPlot( NDRewardGroups rewardGroups, int plotIndex )
  {
    MetadataItem plotsMetadata = GetPlotsMetadataItem();
    int currentPointsAmount = GetPointsQuantity();
    if( plotsMetadata == null || IsPlotFreeForPurchase( plotIndex ) )
    {
      Debug.LogWarning( "Warning: BuyoutCropInPlot called for invalid plot!!!" );
      return false;
    }

    int timeLeftInSeconds = (int)GetTimeLeft( plotIndex ).TotalSeconds;
    int cost = GetBuyoutCost( plotIndex );
    // GetBuyoutCost returns -1 for free plots as well, so that case also stops here.
    if(cost < 0 || cost > currentPointsAmount)
    {
      // plot complete or lack of funds
      Debug.LogWarning( "Warning: BuyoutCropInPlot called with insufficient funds!!!" );
      return false;
    }

    inventory.SetItemTrait( plotsMetadata, PlotTimeTraitKey( plotIndex ), BPTime.Epoch.ToString() );

    string cropReference = GetPlotType( plotIndex );
    LogCropBuyOut( cropReference, timeLeftInSeconds, cost );
    inventory.Transaction( pointsItemName, -cost, "slot_type_speed_up_payment", "slot_type_speed_up" );
    return true;
  }

  /// <summary>
  /// Returns the metadata item holding all plot traits. When the player has none yet, it is created
  /// with a transaction of plotCount and fetched again. The result can still be null if that
  /// creation did not yield a MetadataItem.
  /// </summary>
  public MetadataItem GetPlotsMetadataItem()
  {
    MetadataItem plotsMetadataItem = inventory.GetItem( plotsMetadataItemName ) as MetadataItem;

    if( plotsMetadataItem == null )
    {
      inventory.Transaction( plotsMetadataItemName, plotCount, "seed_initial_plots_item", "GetPlotsMetadataItem" );
    }
    else
    {
      return plotsMetadataItem;
    }

    plotsMetadataItem = inventory.GetItem( plotsMetadataItemName ) as MetadataItem;
    return plotsMetadataItem;
  }

  /// <summary>
  /// Linear search for the first crop whose reference matches exactly. When none matches, including
  /// for "empty", it logs a warning and returns null.
  /// </summary>
  public FarmCropData GetFarmCropByReference( string reference)
  {
    for( int i = 0; i < farmCropDatas.Count; i++ )
    {
      if( farmCropDatas[i].reference == reference )
      {
        return farmCropDatas[i];
      }
    }

    Debug.LogWarning( "Warning: GetFarmCropByReference not found!!!" );
    return null;
  }

  /// <summary>
  /// Plot 3 gives "plot_3_plant_time".
  /// </summary>
  public string PlotTimeTraitKey( int plotIndex )
  {
    return "plot_" + plotIndex + "_plant_time";
  }

  /// <summary>
  /// Plot 3 gives "plot_3_plant_type"; both keys are traits on the same metadata item.
  /// </summary>
  public string PlotTypeTraitKey( int plotIndex )
  {
    return "plot_" + plotIndex + "_plant_type";
  }

  public override string GetCollectionViewPrefabPath()
  {
    return FarmCollectionView.WindowPrefab;
  }

  // analytics
  void LogCropPurchase( string cropReference, int cost, int growTimeInSeconds )
  {
    // Each analytics method builds one lobby event with its fields and sends it at once; here the
    // amount is fixed at 1.
    AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create( GameLogType.Lobby, "slot_type_purchased" );
    eventLog.EventData( "slot_type_id", cropReference );
    eventLog.EventData( "plant_cost", cost );
    eventLog.EventData( "grow_time_in_seconds", growTimeInSeconds );
    eventLog.EventData( "amount", 1 );
    eventLog.Send();
  }

  // analytics
  public void LogCropHarvest( string cropReference, string rewardCurrency, int rewardQuantity )
  {
    AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create( GameLogType.Lobby, "slot_type_harvested" );
    eventLog.EventData( "slot_type_id", cropReference );
    eventLog.EventData( "reward_currency", rewardCurrency );
    eventLog.EventData( "reward_quantity", rewardQuantity );
    eventLog.Send();
  }

  // analytics
  public void LogCropBuyOut( string cropReference, int timeLeftInSeconds, int cost )
  {
    AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create( GameLogType.Lobby, "slot_type_speed_up" );
    eventLog.EventData( "slot_type_id", cropReference );
    // The time left as read before the buyout reset it.
    eventLog.EventData( "seconds_remaining", timeLeftInSeconds );
    eventLog.EventData( "cost", cost );
    eventLog.Send();
  }
}
