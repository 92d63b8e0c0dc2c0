using System;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Library.Scoreboards
{
	/// <summary>
	/// One scoreboard on the service: its name, the period it counts scores in and when the
	/// service may delete it, as seconds since the epoch.
	/// </summary>
	public class ScoreboardDefinition : ScoreboardQueryObject
	{
		public string name = string.Empty;
		public double startTime;
		public double endTime;
		public double expireTime;

		public ScoreboardDefinition()
		{
		}

		public ScoreboardDefinition(string name, DateTime startTime, DateTime endTime, DateTime expireTime)
		{
			this.name = name;
			this.startTime = (startTime - VelrilixTimeController.Epoch).TotalSeconds;
			this.endTime = (endTime - VelrilixTimeController.Epoch).TotalSeconds;
			this.expireTime = (expireTime - VelrilixTimeController.Epoch).TotalSeconds;
		}

		public ScoreboardDefinition(string name, double startTime, double endTime, double expireTime)
		{
			this.name = name;
			this.startTime = startTime;
			this.endTime = endTime;
			this.expireTime = expireTime;
		}

		public override bool IsValid()
		{
			return !string.IsNullOrEmpty(name);
		}

		/// <summary>
		/// A score can go to a named board whose period ends after it starts and which is not
		/// deleted before it ends.
		/// </summary>
		public bool ValidForPost()
		{
			return IsValid() && endTime > startTime && expireTime >= endTime;
		}
	}
}
