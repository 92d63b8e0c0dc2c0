using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
  public class SimpleBotTimings : DepotController<BPDataStoreController>
  {
    public SimpleBotTimings(BPDataStoreController controller) : base(controller) { }

    DepotEntity<RDSimpleBotTiming> m_BotTimings
    {
      get { return m_dataStoreController.Data.M25_BotTimings; }
    }


    /// <summary>
    /// 
    /// There are multiple ways of determining a bot call time,
    /// you can give a bot a custom time-delta from now or you can determine an absolute
    /// point in the future.
    /// 
    /// To generate the precise timing of the calls:
    /// 
    /// Take the numbers from an RDSimpleBotTiming and find the highest number N 
    /// that is <= the cooldown time on the stage in SECONDS.
    /// 
    /// These numbers are evenly distributed as in they are the percentage of days cooldown. 
    /// 
    /// For example bot range A is [ 0.25, 0.5, 0.75, 0.95 ]
    /// A stage has a cooldown of 2 days (172,800 seconds)
    /// 
    /// first: convert this to a day amount ( 172800 / 86400 = 2.0 )
    /// 
    /// then calculate all the node times via the following formula:
    ///   
    ///   n = arrayIndex(1 indexed)
    ///   N = numberOfDamnNodes
    ///   
    ///   pN = number as read in
    ///   
    ///   t = ( (  (n-1) / N)  +  ( pN / N ) ) * cooldownTimeInDays
    ///   
    /// so the first number in the array:
    ///    
    ///   n = 1
    ///   N = 4
    ///   pN = 0.25
    ///   
    ///   t = ( ( 1 - 1 / 4)  + ( 0.25 / 4 ) ) * 2
    ///   t = 0.25 * 2
    ///   
    ///   t = 0.5  =  12 hours
    ///   
    /// the rest of the array is:
    ///   
    ///   t   =   1.0    =   24 hours
    ///   t   =   1.5    =   36 hours
    ///   t   =   1.875  =   45 hours
    ///   
    /// </summary>
    /// <param name="botType"> Key to depot document </param>
    public List<double> getOfflineBotTimesForStage(string botType)
    {
      // With no entry for the type and no "default" entry, an empty list is returned.
      List<double> botTimeList = new List<double>();
      RDSimpleBotTiming data = m_BotTimings.Get(botType);      
      if (data == null)
      {
        data = m_BotTimings.Get("default");  // If there is no timing for defined type, take the default one.
      }      

      if (data == null)
      {
        return new List<double>(botTimeList);
      }
      return data.GetTimingSet();
    }
  }
}
