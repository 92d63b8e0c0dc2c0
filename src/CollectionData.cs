/*
 * Models a points-based collection event. Collectible items in the player's inventory are turned
 * into a points item, while a separate progress item is compared against scaled thresholds in a
 * list of mountain and tier rewards. Reached tiers are paid out through a reward window queue. All
 * lasting state lives in the shared inventory and the reward-groups data source; the class itself
 * keeps only two caches, the collectibles reward group and the total points needed. Thresholds are
 * multiplied by pointsScaleFactor and rounded up. The progress helpers assume mountainRewards is
 * ordered by rising threshold, with mountains numbered from zero.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Velrilix.Library.NetworkData;

/// <summary>
/// One threshold in the collection: the progress needed to reach a tier of a mountain, and the
/// reward group paid when it is reached.
/// </summary>
public class CollectionRewardData
{
  public int amountRequired;
  public int mountain;
  public int tier;
  public string rewardGroupName;
  public bool isSequential;
  public bool giveScaledReward;

  /// <summary>
  /// Rounds up after scaling, so amountRequired 10 with pointsScaleFactor 1.05 gives 10.5, returned
  /// as 11.
  /// </summary>
  public int GetScaledAmountRequired( CollectionData collection )
  {
    return Mathf.CeilToInt( amountRequired * collection.pointsScaleFactor );
  }
}

public class CollectionData
{
  public string reference = string.Empty;
  public string pointsItemName = string.Empty;
  public string progressItemName = string.Empty;
  public string collectiblesRewardGroupName = string.Empty;
  public string bundle = string.Empty;
  public string backgroundImage = string.Empty;
  public string hudImage = string.Empty;
  public string popupWindow = string.Empty;

  /// <summary>
  /// Read in list order by the progress helpers, which treat the last entry as the final tier of
  /// the last mountain.
  /// </summary>
  public List<CollectionRewardData> mountainRewards = new List<CollectionRewardData>();
  /// <summary>
  /// Multiplier applied by RedeemPrizes to scalable rewards of tiers flagged giveScaledReward.
  /// </summary>
  public float rewardScaleFactor;
  /// <summary>
  /// Multiplier applied to every tier threshold through
  /// CollectionRewardData.GetScaledAmountRequired.
  /// </summary>
  public float pointsScaleFactor;

  /// <summary>
  /// Appended to the reference to build the event name used for inventory transactions, so each
  /// iteration logs separately.
  /// </summary>
  public int iteration;
  public float leaderboardRewardScale;

  public DateTime collectionStart;
  public DateTime collectionEnd;
  public DateTime distributorStart;
  public DateTime distributorEnd;
  
  public bool hasLeaderboard;
  public string stageShortcut;

  protected RewardGroup collectiblesRewardGroup;

  /// <summary>
  /// -1 means not yet computed. Only positive results are reused, so a total of zero is recomputed
  /// on every call.
  /// </summary>
  private int cachedPointsForCollection = -1;

  public virtual bool ShouldShowNotificationIcon()
  {
    return false;
  }
  public virtual string GetCollectionViewPrefabPath()
  {
    return string.Empty;
  }

  /// <summary>
  /// Looks up the reward group listing the collectible items by name in the reward-groups data
  /// source on first use, then caches it. An empty name gives null. If the data source or group is
  /// absent, the field stays null and the lookup repeats on the next call.
  /// </summary>
  protected RewardGroup GetRewardGroup()
  {
    if(string.IsNullOrEmpty(collectiblesRewardGroupName))
    {
      return null;
    }

    if( collectiblesRewardGroup == null )
    {
      NDRewardGroups rg = BingoPop.Get().networkDataController.GetDataSource( BPNetworkDataController.kRewardGroupsDsName ) as NDRewardGroups;
      if( rg != null)
      {
        collectiblesRewardGroup = rg.GetRewardGroup( collectiblesRewardGroupName );
      }
    }

    return collectiblesRewardGroup;
  }

  /// <summary>
  /// For reference "spring", mountain 1 and tier 2 this yields "spring_mountain1_tier_2";
  /// RedeemPrizes treats an item of that name as the tier's claim marker.
  /// </summary>
  public string RewardItemName( int mountainNumber, int tierNumber )
  {
    return reference + "_mountain" + mountainNumber + "_tier_" + tierNumber;
  }

  /// <summary>
  /// For reference "spring" and iteration 3 this yields "spring_itr3".
  /// </summary>
  public string GetEventName()
  {
    return reference + "_itr" + iteration;
  }

  /// <summary>
  /// Converts every held collectible into points. Each item's quantity is multiplied by its
  /// catalogue point value and the items are removed; the sum is then credited to pointsItemName in
  /// one transaction. For example, 3 items worth 5 and 2 worth 10 give 35 points. Items missing
  /// from the catalogue, or not of CollectionItem type, are neither counted nor removed.
  /// </summary>
  public void RedeemCollectibles()
  {
    RewardGroup rewardGroup = GetRewardGroup();
    if( rewardGroup == null )
    {
      return;
    }

    string eventName = GetEventName();

    int totalPoints = 0;
    foreach( Reward r in rewardGroup.Rewards )
    {
      int quantity = BingoPop.Get().networkDataController.Inventory.QuantityOfItem( r.ItemName );
      if( quantity == 0 )
      {
        continue;
      }

      CollectionItem itemRef = null;
      if( BingoPop.Get().ItemCatalogue() != null )
      {
        itemRef = BingoPop.Get().ItemCatalogue().GetItem( r.ItemName ) as CollectionItem;
      }
      if( itemRef == null)
      {
        continue;
      }
      
      if( itemRef != null)
      {
        totalPoints += quantity * itemRef.points;
      }
      BingoPop.Get().networkDataController.Inventory.Transaction( r.ItemName, -quantity, eventName, "redeem_collectibles" );
    }
    // Runs even when nothing was converted, crediting zero points.
    BingoPop.Get().networkDataController.Inventory.Transaction( pointsItemName, totalPoints, eventName, "redeem_collectibles" );
  }

  /// <summary>
  /// Start is inclusive; the end is extended by one second.
  /// </summary>
  public bool IsActiveByTime()
  {
    DateTime now = BingoPop.Get().time.UtcNow();
    return now >= collectionStart && now < collectionEnd.AddSeconds( 1 ); // adding a second to the end for cases when the time like :59:59:951 ending early
  }

  /// <summary>
  /// An empty bundle name counts as not downloaded, with a warning.
  /// </summary>
  public bool ArePackagesDownloaded()
  {
    if(string.IsNullOrEmpty( bundle ))
    {
      Debug.LogWarning( "ArePackagesDownloaded: Error bundle name is empty!" );
      return false;
    }

    return BingoPop.Get().m_assetController.IsBundleDownloaded( bundle );
  }

  public void DownloadPackages()
  {
    BingoPop.Get().m_assetController.DownloadAssetBundle( bundle );
  }

  /// <summary>
  /// Gathers the entries of the mountain holding the current tier, as chosen by
  /// GetCurrentMountainTier, so mountainRewards must hold at least one entry.
  /// </summary>
  public List<CollectionRewardData> GetMountainRewards()
  {
    int currentMountain = GetCurrentMountainTier().mountain;
    List<CollectionRewardData> mountainRewardData = new List<CollectionRewardData>();

    foreach( CollectionRewardData rewardData in mountainRewards )
    {
      if( rewardData.mountain == currentMountain )
      {
        mountainRewardData.Add( rewardData );
      }
    }

    // tiers within a mountain may be unordered in the data, so they are sorted here
    mountainRewardData.Sort( ( CollectionRewardData x, CollectionRewardData y ) => { return x.tier.CompareTo( y.tier ); } );

    return mountainRewardData;
  }

  /// <summary>
  /// Preview of what RedeemCollectibles would credit right now, using the same
  /// quantity-times-points sum without touching the inventory. Returns 0 when the reward group is
  /// missing.
  /// </summary>
  public int GetPotentialPointsQuantity()
  {
    RewardGroup rewardGroup = GetRewardGroup();
    if( rewardGroup == null )
    {
      return 0; 
    }

    int potentialPoints = 0;
    foreach( Reward r in rewardGroup.Rewards )
    {
      int quantity = BingoPop.Get().networkDataController.Inventory.QuantityOfItem( r.ItemName );
      if( quantity == 0 )
      {
        continue;
      }

      CollectionItem itemRef = null;
      if( BingoPop.Get().ItemCatalogue() != null )
      {
        itemRef = BingoPop.Get().ItemCatalogue().GetItem( r.ItemName ) as CollectionItem;
      }
      if( itemRef == null)
      {
        continue;
      }

      if( itemRef != null)
      {
        potentialPoints += quantity * itemRef.points;
      }
    }

    return potentialPoints;
  }

  public int GetPointsQuantity()
  {
    return BingoPop.Get().networkDataController.Inventory.QuantityOfItem( pointsItemName );
  }

  public int GetProgressQuantity()
  {
    return BingoPop.Get().networkDataController.Inventory.QuantityOfItem( progressItemName );
  }

  /// <summary>
  /// True once the progress item reaches the final tier's threshold; progress beyond it still
  /// counts as complete.
  /// </summary>
  public bool IsCollectionComplete()
  {
    int currentProgress = GetProgressQuantity();
    if( currentProgress  >= GetTotalPointsForCollection() )
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Picks the entry with the highest mountain, breaking ties by highest tier, regardless of list
  /// order, and caches its scaled threshold. From mountain 0 tier 0, mountain 1 tier 1 and mountain
  /// 1 tier 0 it picks mountain 1 tier 1. Needs a non-empty mountainRewards.
  /// </summary>
  public int GetTotalPointsForCollection()
  {
    if(cachedPointsForCollection > 0)
    {
      return cachedPointsForCollection;
    }
    
    CollectionRewardData finalReward = null;
    foreach( CollectionRewardData rewardData in mountainRewards )
    {
      if( finalReward == null 
        || finalReward.mountain < rewardData.mountain 
        || (finalReward.mountain == rewardData.mountain && finalReward.tier < rewardData.tier ) )
      {
        finalReward = rewardData;
      }
    }

    cachedPointsForCollection = finalReward.GetScaledAmountRequired( this );

    return cachedPointsForCollection;
  }

  /// <summary>
  /// Highest tier within the given mountain, or null when no entry has that mountain number.
  /// </summary>
  public CollectionRewardData GetFinalMountainTier( int mountainNumber)
  {
    int currentMountain = mountainNumber;

    CollectionRewardData finalTier = null;
    foreach( CollectionRewardData rewardData in mountainRewards )
    {
      if(rewardData.mountain != currentMountain)
      {
        continue;
      }

      if( finalTier == null || rewardData.tier > finalTier.tier )
      {
        finalTier = rewardData;
      }
    }

    return finalTier;
  }

  /// <summary>
  /// Walks mountainRewards in list order and stops at the first entry whose scaled threshold is
  /// above current progress; that entry is the tier being worked on. With thresholds 50, 120 and
  /// 200 and progress 130, it returns the 200 entry. With progress 250 it falls through and returns
  /// the last entry. An empty list gives null.
  /// </summary>
  public CollectionRewardData GetCurrentMountainTier()
  {
    int currentProgress = GetProgressQuantity();

    CollectionRewardData currentTier = null;
    foreach( CollectionRewardData rewardData in mountainRewards )
    {
      currentTier = rewardData;

      if( currentProgress < rewardData.GetScaledAmountRequired( this ) )
      {
        break;
      }
    }

    return currentTier;
  }

  /// <summary>
  /// Mountains are numbered from zero, so the last entry's mountain plus one is the count; this
  /// relies on the list ending with the highest mountain.
  /// </summary>
  public int NumberOfMountains()
  {
    return mountainRewards[mountainRewards.Count - 1].mountain + 1;
  }

  /// <summary>
  /// Float division against the last entry's scaled threshold. Progress 150 over a final 200 gives
  /// 0.75, and the result exceeds 1 past that threshold.
  /// </summary>
  public float OverallProgress()
  {
    float currentProgress = GetProgressQuantity();
    // Get the point total needed for the entire event
    float progress = currentProgress / mountainRewards[mountainRewards.Count - 1].GetScaledAmountRequired( this );
    return progress;
  }

  /// <summary>
  /// Returns how far through the current mountain the player is, as the mean of per-tier fractions.
  /// A finished tier counts 1 and the tier in progress counts its partial share. Example: the
  /// previous mountain ends at 100, this mountain's tiers need 150 and 200, and progress is 170.
  /// Progress becomes 70. Tier one spans 50 and is exceeded, giving 1 and leaving 20. Tier two
  /// spans 50, giving 0.4. The result is (1 + 0.4) / 2 = 0.7.
  /// </summary>
  public float MountainProgress()
  {

    float currentProgress = GetProgressQuantity();

    // current mountain
    int currentMountain = GetCurrentMountainTier().mountain;

    // already reached mountains
    float buffer = 0;

    int pointsRequired = 0;


    // Mountain zero starts from no points; later mountains measure from the previous mountain's
    // final threshold.
    if( currentMountain > 0 )
    {

      pointsRequired = GetFinalMountainTier( currentMountain - 1 ).GetScaledAmountRequired( this );
      currentProgress -= pointsRequired;
    }

    // This local list shadows the field and holds only the current mountain's tiers, sorted by
    // tier.
    List<CollectionRewardData> mountainRewards = GetMountainRewards();

    for( int i = 0; i < mountainRewards.Count; i++ )
    {

      // Width of this tier, from the previous threshold to its own.
      int pptr = mountainRewards[ i ].GetScaledAmountRequired( this ) - pointsRequired;
      if( currentProgress > pptr )
      {
        buffer += 1;
      }
      else if( currentProgress > 0 )
      {
        buffer += (currentProgress / pptr);
      }
      pointsRequired = mountainRewards[ i ].GetScaledAmountRequired( this );
      currentProgress -= pptr;
    }
    buffer /= mountainRewards.Count;

    return buffer;
  }

  /// <summary>
  /// Fraction of the current tier completed, measured from the previous tier's threshold, or from
  /// the previous mountain's final threshold for a first tier. With 100 before, then tiers of 150
  /// and 200, and progress 170, the 150 tier is passed, giving (170 - 150) / (200 - 150) = 0.4.
  /// Progress exactly on a threshold stays in that tier and gives 1.
  /// </summary>
  public float TierProgress()
  {
    float currentProgress = GetProgressQuantity();

    int pointsRequired = 0;
    int currentMountain = GetCurrentMountainTier().mountain;
    if( currentMountain > 0 )
    {
      pointsRequired = GetFinalMountainTier( currentMountain - 1 ).GetScaledAmountRequired( this );
    }
    List<CollectionRewardData> mountainRewards = GetMountainRewards();
    for( int i = 0; i < mountainRewards.Count; i++ )
    {
      if( currentProgress > mountainRewards[ i ].GetScaledAmountRequired( this ) )
      {
        pointsRequired = mountainRewards[ i ].GetScaledAmountRequired( this );
      }
      else
      {
        currentProgress -= pointsRequired;
        float pptr = mountainRewards[ i ].GetScaledAmountRequired( this ) - pointsRequired;
        return currentProgress / pptr;
      }
    }
    // Reached only when progress is above every threshold of the current mountain.
    Debug.LogWarning( "Tier Progress Failed" );
    return 0;
  }

  /// <summary>
  /// Queues the rewards of every tier whose scaled threshold has been reached and whose claim
  /// marker item the player does not yet hold, then starts showing the queue. Returns true when
  /// anything was queued; onComplete goes to ShowNext either way.
  /// </summary>
  public bool RedeemPrizes( Action onComplete = null )
  {
    NDRewardGroups rewardGroups = BingoPop.Get().networkDataController.GetDataSource( BPNetworkDataController.kRewardGroupsDsName ) as NDRewardGroups;

    int progress = GetProgressQuantity();

    RewardWindowQueue rewardQueue = new RewardWindowQueue();

    foreach( CollectionRewardData crd in mountainRewards )
    {

      if( progress < crd.GetScaledAmountRequired( this ) )
      {
        continue;
      }

      string eventName = GetEventName();
      string itemName = RewardItemName( crd.mountain, crd.tier );
      // see how many we have
      int quantity = BingoPop.Get().networkDataController.Inventory.QuantityOfItem( itemName );
      // A non-zero marker quantity means this tier was already claimed.
      if( quantity != 0 )
      {
        continue;
      }
     
      RewardGroup rewardGroup = rewardGroups.GetRewardGroup( crd.rewardGroupName );
      List<Reward> rewards = rewardGroup.GetRewards();
      if( rewards != null )
      {
        foreach( Reward r in rewards )
        {

          // Scaled only when both the tier and the individual reward allow it; otherwise paid at
          // face value.
          float rewardScaleModifier = 1;
          if( crd.giveScaledReward && r.IsScalable )
          {
            rewardScaleModifier = this.rewardScaleFactor;
          }

          rewardQueue.AddReward( r, eventName, itemName, rewardScaleModifier );
          rewardQueue.AddTierReward( itemName, eventName );

        }
      }

    }

    bool didAwardPrizes = false;
    if( rewardQueue.GetRewardQueueCount() > 0 )
    {
      didAwardPrizes = true;
    }

    rewardQueue.ShowNext( onComplete );
    return didAwardPrizes;
  }
}
