using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Goals {
    /// <summary>
    /// Represents a GoalSetItem loaded from reference data.
    /// </summary>
	[Group("Goals")]
	public class RDGoalSetItem : BaseEntityDocument {

		public RDGoalSetItem(string _refName) {
			reference = _refName;
		}

	}
}
