using System.Collections.Generic;
using Newtonsoft.Json;

namespace Velrilix.Library.Scoreboards
{
	/// <summary>
	/// One board as a query returns it for an entity: the entity's own entry, the top entries and
	/// those ranked just above and below it.
	/// </summary>
	public class ScoreboardScoreData : ScoreboardQueryObject
	{
		[JsonProperty]
		public ScoreboardDefinition leaderboard = new ScoreboardDefinition();
		[JsonProperty]
		public ScoreboardEntity selfEntity = new ScoreboardEntity();
		[JsonProperty]
		public List<ScoreboardEntity> topEntities = new List<ScoreboardEntity>();
		[JsonProperty]
		public List<ScoreboardEntity> aboveEntities = new List<ScoreboardEntity>();
		[JsonProperty]
		public List<ScoreboardEntity> belowEntities = new List<ScoreboardEntity>();

		public override bool IsValid()
		{
			return leaderboard != null && leaderboard.IsValid() && selfEntity != null && topEntities != null && aboveEntities != null && belowEntities != null;
		}
	}
}
