/*
 * Holds one ranked leaderboard row: rank, score, entity ID and raw entity data. It lets callers
 * fetch display metadata for that row through a query delegate supplied at construction.
 * LeaderboardEntityMetaData carries the resulting name, image and Facebook ID.
 */
using System;
using Velrilix.Library.Scoreboards;

namespace Velrilix.Framework.Casual.Leaderboards
{
	public class LeaderboardEntity
	{
		public int rank;
		public int score;
		public string userID;
		public string userData;

		protected LeaderboardEntityMetaDataQuery m_metaDataQuery;

		public LeaderboardEntity()
		{
			rank = ScoreboardEntity.Defaults.Unranked;
			score = ScoreboardEntity.Defaults.Score;
			userID = ScoreboardEntity.Defaults.Entity;
			userData = ScoreboardEntity.Defaults.Data;
		}

		public LeaderboardEntity(ScoreboardEntity e, LeaderboardEntityMetaDataQuery metaDataQuery)
		{
			rank = e.rank;
			score = e.score;
			userID = e.entityId;
			userData = e.data;
			m_metaDataQuery = metaDataQuery;
		}

		public string GetEntityID()
		{
			return userID;
		}

		public string GetEntityData()
		{
			return userData;
		}

		public void QueryData(Action <LeaderboardEntityMetaData> onComplete)
		{
			if (onComplete == null)
			{
				return;
			}

			// The delegate receives this entity and the callback. Without one, callers get null
			// metadata, and a null callback makes the call do nothing.
			if (m_metaDataQuery != null)
			{
				m_metaDataQuery(this, onComplete);
			}
			else
			{
				onComplete(null);
			}
		}
	}

	public class LeaderboardEntityMetaData
	{
		public LeaderboardEntityMetaData (string entityName, string entityImage, string facebookId)
		{
			m_entityName = entityName;
			m_entityImage = entityImage;
			m_facebookId = facebookId;
		}

		public string m_entityName
		{
			get; protected set;
		}

		public string m_entityImage
		{
			get; protected set;
		}

		public string m_facebookId
		{
			get; protected set;
		}
	}
}
