using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// An alert shown to the player in the lobby while its schedule is active: an image, optionally
	/// a link.
	/// </summary>
	[Group("Events")]
	public class RDAlert : BaseEntityDocument
	{
		[Description("URL of the image the alert window shows")]
		public string imageUrl;
		[EntityReference("Schedules", true)]
		public string eventSchedule;

		public RDAlert(string _ref)
		{
			reference = _ref;
		}
	}
}
