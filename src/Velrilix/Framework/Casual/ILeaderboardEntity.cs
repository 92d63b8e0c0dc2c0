/*
 * Declares whether a leaderboard entry is a user or a club, and whether rewards go by rank or by
 * score.
 */
namespace Velrilix.Framework.Casual
{
	public enum LeaderboardIdentifierType
	{
		User,
		Club
	}

	public enum LeaderboardRewardType
	{
		Rank,
		Score
	}
}

namespace Velrilix.Framework.Casual.Leaderboards
{
	/// <summary>
	/// Takes the entity and a callback, so the metadata can arrive later through onComplete.
	/// </summary>
	public delegate void LeaderboardEntityMetaDataQuery( LeaderboardEntity entity, System.Action<LeaderboardEntityMetaData> onComplete );
}
