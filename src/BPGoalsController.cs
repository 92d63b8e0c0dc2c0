/*
 * Specialises the shared goals controller for this game. The constructor passes every dependency
 * straight to the base class, and the four property overrides supply fixed event numbers for
 * daily, weekly and all-time meta goals and for collection-item additions.
 */
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.Inventory;
using Velrilix.Library.Scoreboards;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.ReferenceData;

public class  BPGoalsController : GoalsController {
	public BPGoalsController(UserSegmentController userSegments, RewardGroups rewardGroups, ScoreboardEventBusController scoreboardEventBusController, BaseUserProfiler userProfiler, InventoryController inventory, VelrilixTimeController timeController, ScaleSets scaleSets, ScoreboardController scoreboardController, EventSchedules scheduleController, DataStoreController dataStoreController) : base(userSegments, rewardGroups, scoreboardEventBusController, userProfiler, inventory, timeController, scaleSets, scoreboardController, scheduleController, dataStoreController) { 

	}

	protected override int MetaDailyGoalEvent {
		get {
			return 5;
		}
	}

	protected override int MetaWeeklyGoalEvent {
		get { 
			return 18;
		}
	}

	protected override int MetaAllTimeGoalEvent {
		get { 
			return 0;
		}
	}
	
	/// <summary>
	/// Public, unlike the three meta properties, so code outside the goals class hierarchy can read
	/// this event number.
	/// </summary>
	public override int CollectionItemAddGoalEvent {
		get {
			return 4;
		}
	}

}
