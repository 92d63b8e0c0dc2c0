/*
 * Registers the game's Adjust analytics events when the component wakes, mapping each
 * BPAdjustEvent value, cast to int, to a token key, and keeps the object alive across scene loads.
 */
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Adjust;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Library.Clubs;

public class BPAdjust : VelrilixAdjust {

  public enum BPAdjustEvent
  {
    EVENT_TUTORIAL_COMPLETE,
    EVENT_PURCHASE,
    EVENT_LEVEL_3,
    EVENT_LEVEL_5,
    EVENT_LEVEL_10
  }

  protected override void Awake()
  {
    DontDestroyOnLoad( this.gameObject );
    base.Awake();

    // Enum values count from zero, so these register ids 0 to 4; EVENT_LEVEL_5 is id 3.
    RegisterEvent(((int)BPAdjustEvent.EVENT_TUTORIAL_COMPLETE), "ADJUST_TOKEN_TUTORIAL_COMPLETE");
    RegisterEvent(((int)BPAdjustEvent.EVENT_PURCHASE), "ADJUST_TOKEN_PURCHASE");
    RegisterEvent(((int)BPAdjustEvent.EVENT_LEVEL_3), "ADJUST_TOKEN_LEVEL_3");
    RegisterEvent(((int)BPAdjustEvent.EVENT_LEVEL_5), "ADJUST_TOKEN_LEVEL_5");
    RegisterEvent(((int)BPAdjustEvent.EVENT_LEVEL_10), "ADJUST_TOKEN_LEVEL_10");
  }
}
