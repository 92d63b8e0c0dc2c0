using System;
using System.Collections.Generic;
using Velrilix.Core;
using UnityEngine;

namespace Velrilix.Library.Scoreboards
{
	/// <summary>
	/// Talks to the scoreboard service under the environment's scoreboard url: posts scores
	/// ("/post"), queries boards for entities ("/query") and asks for the results of boards that
	/// ended since the last results it got ("/results"), whose time it saves through the game.
	/// </summary>
	public class ScoreboardController : VelrilixController
	{
		private readonly Action<WebRequest> m_webSend;
		private readonly string m_url;
		private readonly Action<ScoreboardSaveData> m_save;
		private readonly Func<ScoreboardSaveData> m_load;
		private ScoreboardSaveData m_saveData = new ScoreboardSaveData();

		public ScoreboardController(Action<WebRequest> webSend, string url, Action<ScoreboardSaveData> save, Func<ScoreboardSaveData> load)
		{
			m_webSend = webSend;
			m_url = url;
			m_save = save;
			m_load = load;
		}

		public void LoadSaveData()
		{
			ScoreboardSaveData loaded = m_load != null ? m_load() : null;
			m_saveData = loaded != null ? loaded : new ScoreboardSaveData();
		}

		public void PostEvent(ScoreboardDefinition scoreboard, string entityID, string entityData, int value, Action<bool, ScoreboardPostScoreResponse> onComplete, bool absolute)
		{
			PostEvent(new List<ScoreboardDefinition> { scoreboard }, entityID, entityData, value, onComplete, absolute);
		}

		/// <summary>
		/// Adds value to the entity's score on each board, or sets it when absolute. Boards not
		/// fit for a post fail the whole request before it is sent.
		/// </summary>
		public void PostEvent(List<ScoreboardDefinition> scoreboards, string entityID, string entityData, int value, Action<bool, ScoreboardPostScoreResponse> onComplete, bool absolute)
		{
			ScoreboardEntity entity = new ScoreboardEntity(entityID, entityData);
			entity.SetSubmissionScore(value);
			Send(new ScoreboardPostScoreRequest(m_url + "/post", scoreboards, entity, value, absolute, new List<string>(), null), onComplete);
		}

		public void QueryScoreboard(ScoreboardDefinition scoreboard, string entityID, int top, int above, int below, Action<bool, ScoreboardScoreQueryResponse> onComplete)
		{
			QueryScoreboards(new List<ScoreboardDefinition> { scoreboard }, new List<string> { entityID }, top, above, below, onComplete);
		}

		public void QueryScoreboards(List<ScoreboardDefinition> scoreboards, List<string> entityIDs, int top, int above, int below, Action<bool, ScoreboardScoreQueryResponse> onComplete)
		{
			Send(new ScoreboardScoreQueryRequest(m_url + "/query", scoreboards, entityIDs, top, above, below, null), onComplete);
		}

		/// <summary>
		/// Results newer than the saved time; a valid reply moves the saved time on.
		/// </summary>
		public void QueryResults(List<string> entityIDs, Action<bool, ScoreboardResultResponse> onComplete)
		{
			Send<ScoreboardResultResponse>(new ScoreboardResultRequest(m_url + "/results", entityIDs, m_saveData.m_lastResultTime, null), (success, response) =>
			{
				if (success && response.IsValid())
				{
					m_saveData.m_lastResultTime = response.lastResultTime;
					if (m_save != null)
					{
						m_save(m_saveData);
					}
				}
				if (onComplete != null)
				{
					onComplete(success, response);
				}
			});
		}

		/// <summary>
		/// Sends the request and parses the reply as T; a failed request, or a reply that is not
		/// T, reports false with an empty T.
		/// </summary>
		private void Send<T>(ScoreboardBaseQuery request, Action<bool, T> onComplete) where T : ScoreboardQueryObject, new()
		{
			request.Validate();
			if (!request.m_bIsValidated || string.IsNullOrEmpty(m_url))
			{
				if (onComplete != null)
				{
					onComplete(false, new T());
				}
				return;
			}
			request.OnComplete = (response, sent) =>
			{
				T parsed = null;
				if (response.Success)
				{
					try
					{
						parsed = JSONHelper.Parse<T>(response.ResponseText);
					}
					catch (Exception e)
					{
						Debug.LogWarning("ScoreboardController: bad reply from " + sent.endpointUrl + ": " + e.Message);
					}
				}
				if (onComplete != null)
				{
					onComplete(parsed != null, parsed != null ? parsed : new T());
				}
			};
			m_webSend(request);
		}
	}
}
