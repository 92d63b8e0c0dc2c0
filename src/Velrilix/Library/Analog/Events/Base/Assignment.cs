using System;

namespace Velrilix.Library.Analog.Events.Base
{
	/// <summary>
	/// One A/B test and the group the user was put in.
	/// </summary>
	[Serializable]
	public class Assignment
	{
		public string experimentName;
		public string experimentGroup;

		public Assignment(string experimentName, string experimentGroup)
		{
			this.experimentName = experimentName;
			this.experimentGroup = experimentGroup;
		}
	}
}
