/*
 * Posts player or club scores to server-side leaderboards through a ScoreboardController, reads
 * standings, and reports finished leaderboard periods to OnLeaderboardEnd. Reads use a per-user,
 * per-board cache. A fresh response fetched with the same query sizes is returned directly;
 * otherwise a ScoreboardDefinition is reused or built, the sizes are recorded, the service is
 * queried and the reply is stored with a new expiry. QueryResults waits in a coroutine until
 * configs are ready, then maps each result's board name back to a config key, going through the
 * layer system for layered boards. One enabled flag, taken from the Leaderboards feature value,
 * gates eligibility, queries and result processing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Scoreboards;
using Velrilix.Library.Clubs;
using Velrilix.Library.VelrilixTime;
using Velrilix.Framework.Casual.UserProfilers;

namespace Velrilix.Framework.Casual.Leaderboards
{
	/// <summary>
	/// Users can tap into the server-managed leaderboard feature to allow players
	/// to compete for the same points. Score boards allow players to earn points
	/// that are part of a larger score system that determines a player's ranking
	/// against other players.
	/// </summary>
	public class LeaderboardController : VelrilixController
	{
		// configuration for casual games leaderboards
		protected LeaderboardConfigs m_configs;
		// unity leaderboard responsible for maintaining all leaderboards
		protected ScoreboardController m_scoreboardController;
		// ukentime to monitor time passing for leaderboards
		protected VelrilixTimeController m_time;
		// handles tracking user state, wins/loses etc.
		protected BaseUserProfiler m_userProfiler;

		// when the cache expires for score board queries
		protected const double DefaultCacheDuration = 120;

		// next time to get the latest leaderboard data
		protected Dictionary <string, LeaderboardCacheInfo> m_cacheInfo;
		/// <summary>
		/// Last score data returned for each cache key. A hit also needs a matching, unexpired
		/// entry in m_cacheInfo under the same key.
		/// </summary>
		protected Dictionary<string, ScoreboardScoreData> m_cachedResponses;

		protected virtual void AwardLeaderboardPrize(LeaderboardConfig data, int rank, int score, double startTime, double endTime)
		{
		}

		/// <summary>
		/// Called by ParseLeaderboardResponse, or after the layer lookup in OnLeaderboardLayersEnd,
		/// with the player's final rank and score and the board's start and end times from the
		/// service. It does nothing in this class.
		/// </summary>
		protected virtual void  OnLeaderboardEnd(LeaderboardConfig leaderboardData, int rank, int score, double startTime, double endTime)
		{
		}

		/// <summary>
		/// Starts true, so posting and queries work before OnDataUpdated applies the Leaderboards
		/// feature value.
		/// </summary>
		protected bool  m_bEnabled = true;

		/// <summary>
		/// Default ctor, suppose to be used with the scoreboard controller.
		/// </summary>
		/// <param name='scoreboardCntrl'></param>
		/// <param name='configs'></param>
		public LeaderboardController(ScoreboardController scoreboardCntrl, LeaderboardConfigs configs, VelrilixTimeController timeController,  BaseUserProfiler userProfiler )
		{		
			m_scoreboardController = scoreboardCntrl;
			// A null controller is only logged, and construction continues.
			if( m_scoreboardController == null )
			{
				Debug.LogError( "leaderboard controller requires a scoreboard reference" );
			}
			
			m_configs = configs;
			m_time = timeController;
			m_userProfiler = userProfiler;

			// Both caches start empty and are keyed by the user-and-board string from GetCacheKey.
			m_cacheInfo = new Dictionary<string, LeaderboardCacheInfo>();
			m_cachedResponses = new Dictionary<string, ScoreboardScoreData>();

		}

		public override void OnDataUpdated ()
		{
			base.OnDataUpdated ();
			// Re-reads the Leaderboards feature value on each data update, so leaderboards can be
			// switched on or off at runtime.
			SetLeaderboardsEnabled( CasualGame.Get().m_features.GetValue( "Leaderboards" ) );
		}

		public void SetLeaderboardsEnabled( bool value )
		{
			m_bEnabled = value;
		}

		public bool AreLeaderboardsAvailable()
		{
			return m_bEnabled;
		}
		public virtual bool CanUserPostEvent(LeaderboardConfig config)
		{
			if (config == null)
				return false;

			// Posting is allowed when enabled and either the config has no user segment or the
			// user profiler satisfies its segment. A segment the user fails makes hasSegment true
			// and fitsInSegment false, so posting is refused.
			bool hasSegment = (config.GetUserSegment() != null);
			bool fitsInSegment = hasSegment && config.GetUserSegment().Evaluates(m_userProfiler);
			return m_bEnabled && (hasSegment == fitsInSegment);
		}

		protected virtual string GetScoreboardEntityDataString( LeaderboardConfig config )
		{
			// Club-type boards post the club string from GetScoreboardClubData. Every other
			// identifier type, and a null config, posts the game's user data.
			if( config != null && config.identifierType == LeaderboardIdentifierType.Club )
			{
				return GetScoreboardClubData();
			}

			return CasualGame.Get().GetScoreboardUserData();
		}

		public virtual void QueryUserEntityData(LeaderboardEntity entity, Action <LeaderboardEntityMetaData> onComplete)
		{
			if (onComplete == null)
			{
				return;
			}

			// Users need no lookup: the entity ID becomes the name and the raw entity data the
			// image field, with no Facebook ID.
			onComplete(new LeaderboardEntityMetaData(entity.GetEntityID(), entity.GetEntityData(), null));
		}

		public virtual void QueryClubEntityData(LeaderboardEntity entity, Action <LeaderboardEntityMetaData> onComplete)
		{
			if (onComplete == null)
			{
				return;
			}
			// Club rows carry their display data in the entity data string, which is parsed into a
			// name and an icon path.
			ClubScoreboardData clubData = ParseClubScoreboardData(entity.GetEntityData());
			onComplete(new LeaderboardEntityMetaData(clubData.clubName, clubData.dauberIconPath, null));
		}

		protected virtual ClubScoreboardData ParseClubScoreboardData(string scoreboardData)
		{
			ClubScoreboardData clubData = new ClubScoreboardData();
			// Expects the "name,icon" layout written by GetScoreboardClubData. With one field only
			// the name is set, extra fields are ignored, and missing fields keep the empty-string
			// defaults.
			string[] scoreboardArray = scoreboardData.Split(',');
			if (scoreboardArray == null)
			{
				Debug.LogError("Invalid club data for leaderboard: " + scoreboardData);
				return clubData;
			}

			if (scoreboardArray.Length >= 1)
				clubData.clubName = scoreboardArray[0];

			if (scoreboardArray.Length >= 2)
				clubData.dauberIconPath = scoreboardArray[1];

			return clubData;
		}

		protected virtual string GetScoreboardClubData()
		{
			Club club = CasualGame.Get().m_clubs.GetClub();
			if (club != null)
			{
				string clubData = string.Empty;	
				// The name is clipped to ClubNameCharacterLimit before the comma and icon are
				// appended; for example, a 40-character name keeps its first 30 characters.
				clubData += club.Name.Substring(0, Math.Min(club.Name.Length, ClubNameCharacterLimit));
				clubData += "," + club.Icon;
				return clubData;
			}

			// With no club the result is empty, which ParseClubScoreboardData reads as one empty
			// name field.
			return string.Empty;
		}

		/// <summary>
		/// Sizes used by the GetLeaderboardData overloads that take no counts: the top 20 entries
		/// and none above or below the player.
		/// </summary>
		public virtual int DefaultTopUsersToGet
		{
			get{ return 20; }
		}
		public virtual int DefaultAboveUsersToGet
		{
			get{ return 0; }
		}
		public virtual int DefaultBelowUsersToGet
		{
			get { return 0; }
		}

		public virtual int ClubNameCharacterLimit
		{
			get
			{
				return 30;
			}
		}

		protected class ClubScoreboardData
		{
			public string clubName = string.Empty;
			public string dauberIconPath = string.Empty;
		}

		public void QueryResults(string userID, Action<bool> onComplete)
		{
			if (!m_bEnabled)
			{
				if (onComplete != null)
				{
					onComplete(false);
				}
				return;
			}
			// Finished boards are processed before onComplete runs, but that processing continues
			// in a coroutine, so onComplete reports only whether the query succeeded.
			m_scoreboardController.QueryResults(new List<string>() { userID }, 
												(bool success, ScoreboardResultResponse results) => 
												{  
													ProcessLeaderboardResults(success, results); 
													if (onComplete != null)
													{
														onComplete(success);
													}
												});
		}

		public void PostEvent(List<LeaderboardConfig> configs, string userID, int eventValue, Action<bool> onComplete)
		{
			if (configs == null || configs.Count == 0)
			{
				Debug.LogError("Invalid leaderboards");
				if (onComplete != null)
				{
					onComplete(false);
				}
				return;
			}

			List<ScoreboardDefinition> scoreboardDefinitions = new List<ScoreboardDefinition>();
			// Null configs and those CanUserPostEvent rejects are dropped, so the scoreboard call
			// may receive fewer definitions than configs, or none.
			for (int i = 0; i < configs.Count; i++)
			{
				if (configs[i] == null || (!CanUserPostEvent(configs[i])))
					continue;

				// The -1 arguments mean that a newly created cache entry for this user and board
				// stores -1 as its duration and query sizes. Later reads for the same key reuse
				// this definition.
				scoreboardDefinitions.Add(CreateScoreboardDefinition(configs[i], userID, -1, -1, -1, -1));
			}
			// Entity data comes from configs[0] alone, so every board in one call gets the same
			// user or club string.
			PostEventsToScoreboard( scoreboardDefinitions, userID, GetScoreboardEntityDataString( configs[0] ), eventValue, onComplete );
		}

		public void PostEvent( LeaderboardConfig config, string userID, int eventValue, Action<bool> onComplete )
		{
			if( config == null )
			{
				Debug.LogError("Invalid leaderboard");
				return;
			}

			// Unlike the list overload, a null or ineligible config returns without calling
			// onComplete.
			if (!CanUserPostEvent(config))
				return;

			ScoreboardDefinition def = CreateScoreboardDefinition(config, userID, -1, -1, -1, -1);
			PostEventToScoreboard( def, userID, GetScoreboardEntityDataString( config ), eventValue, onComplete );
		}

		public void GetLeaderboardData( LeaderboardConfig config, string userID, bool bUseNetwork, Action<Leaderboard> onComplete )
		{
			GetLeaderboardData( config, userID, DefaultTopUsersToGet, DefaultAboveUsersToGet, DefaultBelowUsersToGet, bUseNetwork, onComplete );
		}

		public void GetLeaderboardData( List<LeaderboardConfig> configs, string userID, bool bUseNetwork, Action<List<Leaderboard>> onComplete )
		{
			GetLeaderboardData( configs, userID, DefaultTopUsersToGet, DefaultAboveUsersToGet, DefaultBelowUsersToGet, bUseNetwork, onComplete );
		}

		public void GetLeaderboardData( LeaderboardConfig config, string userID, int top, int above, int below, bool bUseNetwork, Action<Leaderboard> onComplete )
		{
			// get the leaderboard name (i.e. default_Monthly0)
			string leaderboardName = config.GetLeaderboardName();
			// The config must not be null, because its name is read before the enabled check in
			// GetLeaderboardDataInternal.
			string cacheKey = GetCacheKey( userID, leaderboardName );
			GetLeaderboardDataInternal( config, cacheKey, userID, top, above, below, bUseNetwork, onComplete );
		}

		public void GetLeaderboardData( List<LeaderboardConfig> configs, string userID, int top, int above, int below, bool bUseNetwork, Action<List<Leaderboard>> onComplete )
		{
			// Null or empty input returns an empty list without touching the cache or the network.
			if (configs == null || configs.Count == 0)
			{
				if (onComplete != null)
				{
					onComplete(new List<Leaderboard>());
				}
				return;
			}

			//build a list of cache keys at once
			List<string> cacheKeys = new List<string>();
			// cacheKeys stays index-aligned with configs; GetLeaderboardsDataInternal relies on
			// cacheKeys[i] belonging to configs[i].
			for (int i = 0; i < configs.Count; i++)
			{
				// get the leaderboard name (i.e. default_Monthly0)
				string leaderboardName = configs[i].GetLeaderboardName();
				string cacheKey = GetCacheKey( userID, leaderboardName );
				cacheKeys.Add( cacheKey );
			}

			GetLeaderboardsDataInternal( configs, cacheKeys, userID, top, above, below, bUseNetwork, onComplete );
		}

		private void PostEventToScoreboard( ScoreboardDefinition def, string userID, string userData, int value, Action<bool> onComplete )
		{
			m_scoreboardController.PostEvent( 	def, 
												userID, 
												userData, 
												value, 
												( bool bSuccess, ScoreboardPostScoreResponse response ) => 
												{  
													// A failure is logged and still reported through
													// onComplete(false).
													if( !bSuccess )
													{
														Debug.LogError( "Could not post to leaderboard" );
													}

													if (onComplete != null)
													{
														onComplete(bSuccess);
													}
												}, false );
		}

		private void PostEventsToScoreboard( List<ScoreboardDefinition> defs, string userID, string userData, int value, Action<bool> onComplete )
		{
			m_scoreboardController.PostEvent( defs, userID, userData, value, 
												( bool bSuccess, ScoreboardPostScoreResponse response ) => 
												{
													if(!bSuccess)
													{
														Debug.LogError( "Could not post to leaderboards" );
													}

													if (onComplete != null)
													{
														onComplete(bSuccess);
													}
												}, false);
		}

		private void ProcessLeaderboardResults( bool bSuccess, ScoreboardResultResponse response )
		{
			// Results are dropped silently when leaderboards are disabled or the query failed.
			// Only a null or invalid response is logged.
			if( !m_bEnabled || !bSuccess)
			{
				return;
			}

			if( response == null || !response.IsValid() )
			{
				Debug.LogError( "Invalid leaderboard results" );
				return;
			}

			// Parsing needs m_configs loaded, so it is deferred to a coroutine that waits for
			// them.
			VelrilixSubroutineController.StartCoroutine( WaitForLeaderboards( response ) );
		}

		private IEnumerator WaitForLeaderboards( ScoreboardResultResponse response )
		{
			// Without configs the coroutine ends and these results are discarded.
			if( m_configs == null )
			{
				yield break;
			}

			// Yields once per pass until the configs report ready.
			while( !m_configs.IsReady() )
			{
				yield return true;
			}

			ParseLeaderboardResponse( response );
		}

		private void ParseLeaderboardResponse( ScoreboardResultResponse response )
		{
			// parse each result
			for( int i = 0; i < response.leaderboards.Count; i++ )
			{
				ScoreboardResult result = response.leaderboards[i];
				// Invalid entries are logged and skipped, and the rest of the response is still
				// processed.
				if( !result.IsValid() )
				{
					Debug.LogError( "Invalid leaderboard data." );
					continue;
				}
				// name of the leaderboard
				string leaderboardName = result.leaderboard.name;
				double startTime = result.leaderboard.startTime;
				double endTime = result.leaderboard.endTime;

				// find the config keys for the leaderboard name
				string leaderboardBaseKey = GetLeaderboardConfigReference( leaderboardName );
				// Names without a usable underscore give a null key, so the entry is skipped.
				if( string.IsNullOrEmpty( leaderboardBaseKey ) )
				{
					Debug.LogError( "Invalid leaderboard key" );
					continue;
				}
				// check for any leaderboard layers on this leaderboard - we will want to get the information of the leaderboard layers
				bool hasLayers = CheckForLeaderboardLayers( leaderboardBaseKey );
				
				// see if this is a leaderboard with layers
				if( hasLayers )
				{
					// do the update if there are layers
					OnLeaderboardLayersEnd( leaderboardBaseKey, leaderboardName, startTime, endTime );
				}
				else
				{
					// otheriwse use the config object
					// get the config for this leaderboard
					LeaderboardConfig config = m_configs.Get( leaderboardBaseKey );
					// confirm that we have a valid leaderboard
					if( config == null )
					{
						// A non-layered board whose base key has no config is logged and skipped.
						Debug.LogError( "can't find data for leaderboard: " + leaderboardBaseKey );
						continue;
					}
					// do the update if there are no layers
					OnLeaderboardEnd( config, result.selfEntity.rank, result.selfEntity.score, startTime, endTime );
				}		
			
			}
		}

		protected string GetLeaderboardConfigReference( string leaderboardName )
		{
			if( string.IsNullOrEmpty( leaderboardName ) )
			{
				return null;
			}
			// find the last underscore
			int length = leaderboardName.LastIndexOf( '_' );
			// Keeps the text before the last underscore; for example, "default_Monthly0" has its
			// last underscore at index 7 and returns "default". No underscore (-1) or an
			// underscore at index 0 returns null.
			if( length <= 0 )
			{
				return null;
			}

			// return the substring
			return leaderboardName.Substring( 0, length );
		}

		protected bool CheckForLeaderboardLayers( string leaderboardBaseKey )
		{
			LeaderboardLayers leaderboardLayers = CasualGame.Get().m_leaderboardLayers;
			// Without a layer system, no board counts as layered.
			return ( leaderboardLayers != null && leaderboardLayers.IsLeaderboardLayer( leaderboardBaseKey ) );
		}

		protected void OnLeaderboardLayersEnd( string leaderboardBaseKey, string leaderboardName, double startTime, double endTime )
		{
			// refresh the leaderboard stats because we do not have enough the user's stats from this response
			CasualGame.Get().m_leaderboardLayers.QueryLayers( leaderboardBaseKey, leaderboardName, ( LeaderboardLayer parentLayer ) =>
			{
				// The layer query supplies the config and identifier to look up. With no parent
				// layer, nothing is reported.
				if( parentLayer == null )
				{
					return;
				}
				// Reads the board with the network allowed, using the layer's identifier as the
				// user ID rather than the player ID. A fresh cached board for that key is used if
				// present, and a null board means OnLeaderboardEnd is not called.
				GetLeaderboardData( parentLayer.m_leaderboardConfig, parentLayer.m_identifier, true, 
				( Leaderboard leaderboard ) =>
				{
					if( leaderboard != null )
					{
						OnLeaderboardEnd( parentLayer.m_leaderboardConfig, leaderboard.self.rank, leaderboard.self.score, startTime, endTime );			
					}
				} );
			} );
		}

		private void GetLeaderboardsDataInternal( List<LeaderboardConfig> configs, List<string> cacheKeys, string userID, int top, int above, int below, bool bUseNetwork, Action<List<Leaderboard>> onComplete)
		{
			// Disabled leaderboards yield an empty list, not a list of nulls.
			if (!m_bEnabled )
			{
				if (onComplete != null)
				{
					onComplete(new List<Leaderboard>());
				}
				return;
			}
			List<ScoreboardDefinition> scoreboardDefinitions = new List<ScoreboardDefinition>();

			Dictionary<string, Leaderboard> results = new Dictionary<string, Leaderboard>();
			List<LeaderboardConfig> networkQueryConfig = new List<LeaderboardConfig>();
			List<string> networkCacheKeys = new List<string>();

			// use cached boards where available, collect the rest for a network query
			for (int i = 0; i < configs.Count; i++)
			{
				Leaderboard board = GetCachedLeaderboardData(configs[i], cacheKeys[i], top, above, below);
				if (board != null)
				{
					// If two configs map to the same cache key and both hit the cache,
					// Dictionary.Add throws on the second one.
					results.Add(cacheKeys[i], board);
				}
				else
				{ 
					networkQueryConfig.Add(configs[i]);
					networkCacheKeys.Add(cacheKeys[i]);
					// The definition is fetched first because it creates the m_cacheInfo entry
					// that SetCachedQueryParams indexes directly.
					ScoreboardDefinition definition = GetScoreboardDefinition(configs[i], cacheKeys[i], userID, DefaultCacheDuration, top, above, below);
					SetCachedQueryParams( cacheKeys[i], top, above, below );
					scoreboardDefinitions.Add(definition);
				}
			}

			// Offline reads return one slot per config in input order, with null wherever no fresh
			// cache entry exists.
			if (!bUseNetwork)
			{
				List<Leaderboard> data = new List<Leaderboard>();
				for (int i = 0; i < cacheKeys.Count; i++)
				{
					if (results.ContainsKey(cacheKeys[i]))
					{
						data.Add(results[cacheKeys[i]]);
					}
					else
					{
						data.Add(null);
					}
					
				}
				if (onComplete != null)
				{
					onComplete(data);
				}
				return;
			}

			// Everything was served from cache, so no request is made.
			if (networkQueryConfig.Count <= 0)
			{
				if (onComplete != null)
				{
					onComplete(new List<Leaderboard>(results.Values));
				}
				return;
			}


			QueryScoreboardsForLeaderboardsData( networkQueryConfig, scoreboardDefinitions, networkCacheKeys, userID, top, above, below, bUseNetwork ,(List<Leaderboard> boardData) =>
			{
				// j walks the network results in the order the uncached configs were queued, while
				// cached boards go back into their original positions. If fewer boards come back
				// than were queued, the unmatched configs are logged and left out; for example,
				// configs A (cached), B and C with only B returned give [A, B].
				int j = 0;
				List<Leaderboard> data = new List<Leaderboard>();
				
				for (int i = 0; i < configs.Count; i++)
				{
					if (results.ContainsKey(cacheKeys[i]))
					{
						data.Add(results[cacheKeys[i]]);
					}
					else
					{
						if (boardData.Count <= j)
						{
							Debug.LogError("Invalid board");
							continue;
						}
						data.Add(boardData[j]);
						j++;
					}
				}

				if (onComplete != null)
				{
					onComplete(data);
				}
			});

		
		}
		

		private void GetLeaderboardDataInternal( LeaderboardConfig config, string cacheKey, string userID, int top, int above, int below, bool bUseNetwork, Action<Leaderboard> onComplete )
		{
			if( !m_bEnabled )
			{
				if( onComplete != null )
				{
					onComplete( null );
				}
				return;
			}

			// A fresh cached board with matching sizes is returned without using the network.
			Leaderboard cachedBoard = GetCachedLeaderboardData( config, cacheKey, top, above, below );
			
			//this is the cached data, return it...
			if (cachedBoard != null && onComplete != null)
			{
				onComplete(cachedBoard);
				return;
			}


			// On a cache miss with networking disallowed, the result is null.
			if( !bUseNetwork )
			{
				if( onComplete != null )
				{
					onComplete( null );
				}
				return;
			}

			// create the scoreboard definition for this current time
			ScoreboardDefinition scoreboardDefinition = GetScoreboardDefinition( config, cacheKey, userID, DefaultCacheDuration, top, above, below );
			// The definition must already exist here, since SetCachedQueryParams indexes
			// m_cacheInfo[cacheKey] without checking.
			SetCachedQueryParams( cacheKey, top, above, below );
			QueryScoreboardForLeaderboardData( config, scoreboardDefinition, cacheKey, userID, top, above, below, bUseNetwork, onComplete);
		}

		private void QueryScoreboardForLeaderboardData( LeaderboardConfig config, ScoreboardDefinition scoreboardDefinition, string cacheKey, string userID, 
													int top, int above, int below, bool bUseNetwork, Action<Leaderboard> onComplete)
		{
			// data stays null unless the reply passes validation, so failed and invalid replies
			// both reach onComplete as null.
			Leaderboard data = null;
			m_scoreboardController.QueryScoreboard( scoreboardDefinition, userID, top, above, below, 
													( bool bSuccess, ScoreboardScoreQueryResponse response ) => 
				                                    {
														if( !bSuccess )
														{
															OnScoreboardQueryFailed( response );
														}
														else if( IsValidScoreboardQueryResponse( response, userID ) )
														{
															// Only this user's first score entry is used.
															// Converting it also stores it in the cache and
															// restarts its expiry.
															data = GetBoardDataFromScoreboardScoreData( response.entityResults[userID][0], config, cacheKey, userID );
														}
														else
														{
															Debug.LogError( "Invalid data from leaderboard query" );
														}

														// send back the data
														if( onComplete != null )
														{
															onComplete( data );
														}
													} );
		}


		private void QueryScoreboardsForLeaderboardsData( List<LeaderboardConfig> configs, List<ScoreboardDefinition> scoreboardDefinitions, List<string> cacheKeys, string userID, 
		                                                int top, int above, int below, bool bUseNetwork, Action<List<Leaderboard>> onComplete)
		{
			m_scoreboardController.QueryScoreboards( scoreboardDefinitions, new List<string>() { userID }, top, above, below, 
			                                        ( bool bSuccess, ScoreboardScoreQueryResponse response ) => 
			{
				// A failed or invalid reply gives an empty list, which the merge in
				// GetLeaderboardsDataInternal treats as every queued board missing.
				List<Leaderboard> data = new List<Leaderboard>();
				if( !bSuccess )
				{
					OnScoreboardQueryFailed( response );
				}
				else if( IsValidScoreboardQueryResponse( response, userID ) )
				{
					data.AddRange(GetBoardsDataFromScoreboardScoreData(response.entityResults[userID], configs, cacheKeys, userID));
				}
				else
				{
					Debug.LogError( "Invalid data from leaderboard query" );
				}

				// send back the data
				if( onComplete != null )
				{
					onComplete( data );
				}
			} );
		}

		private void OnScoreboardQueryFailed(ScoreboardScoreQueryResponse response)
		{
			Debug.LogError( "leaderboard query failed." );
			
			if( response != null )
			{
				Debug.LogError( response.ToString() );
			}
		}

		private bool IsValidScoreboardQueryResponse(ScoreboardScoreQueryResponse response, string userID)
		{
			// Valid only when the response is non-null and passes IsValid, has an entry for this
			// user, and that entry is a non-empty list.
			bool valid = !(response == null || !response.IsValid() || 
				!response.entityResults.ContainsKey( userID ) || 
				response.entityResults[userID] == null || !(0 < response.entityResults[userID].Count));

			return valid;
		}

		private List<Leaderboard> GetBoardsDataFromScoreboardScoreData(List<ScoreboardScoreData> scoreData, List<LeaderboardConfig> configs, List<string> cacheKeys, string userID)
		{
			List<Leaderboard> data = new List<Leaderboard>();

			// Assumes scoreData[i] answers the i-th queued definition, so it is paired with
			// configs[i] and cacheKeys[i].
			for (int i = 0; i < scoreData.Count; i++)
			{
				Leaderboard board = GetBoardDataFromScoreboardScoreData(scoreData[i], configs[i], cacheKeys[i], userID);
				data.Add(board);
			}

			return data;
		}

		/// <summary>
		/// Stores the raw response first, so a later read with the same key and sizes can rebuild
		/// this board from cache.
		/// </summary>
		private Leaderboard GetBoardDataFromScoreboardScoreData(ScoreboardScoreData scoreData, LeaderboardConfig config, string cacheKey, string userID)
		{
			// cache the response
			AddScoreDataToCache(scoreData, cacheKey);

			// convert the returned data into a leaderboard
			Leaderboard leaderboard = new Leaderboard( scoreData, config, this );
			return leaderboard;
		}

		private void CacheLeaderboard( string cacheKey, ScoreboardDefinition scoreboardDefinition, double cacheDuration, int top, int above, int below)
		{

			if (m_cacheInfo == null)
			{
				m_cacheInfo = new Dictionary<string, LeaderboardCacheInfo>();
			}
			// Only the first call for a key stores the definition, duration and sizes. Later calls
			// keep them and only move expire to now plus the cacheDuration passed in.
			if (!m_cacheInfo.ContainsKey(cacheKey))
			{
				m_cacheInfo.Add(cacheKey, new LeaderboardCacheInfo(scoreboardDefinition, cacheDuration, top, above, below));
			}
			m_cacheInfo[cacheKey].expire = m_time.UnixSecondsSinceEpoch() + cacheDuration;
		}

		/// <summary>
		/// Per-key record of the definition to reuse, when cached data stops being fresh, and the
		/// top, above and below sizes it was fetched with.
		/// </summary>
		protected class LeaderboardCacheInfo
		{
			public ScoreboardDefinition definition;
			public double expire;
			double interval;

			CacheQueryParams queryParams;

			public LeaderboardCacheInfo(ScoreboardDefinition d, double expireTime, int top = 0, int above = 0, int below = 0)
			{
				definition = d;
				// expire starts at -1; only CacheLeaderboard and ResetExpiry move it ahead of the
				// current time.
				expire = -1;
				// interval keeps the duration so ResetExpiry can restart the window, for example
				// 120 seconds after each stored response.
				interval = expireTime;
				queryParams = new CacheQueryParams( top, above, below );
			}

			/// <summary>
			/// Cached data serves only requests with the same three counts; data fetched for the
			/// top 20 is not reused for the top 50.
			/// </summary>
			public bool QueryParamsMatch( int top, int above, int below )
			{
				return (top == queryParams.m_topUsers && above == queryParams.m_aboveUsers && below == queryParams.m_belowUsers );
			}

			public void ResetExpiry( VelrilixTimeController time )
			{
				expire = time.UnixSecondsSinceEpoch() + interval;
			}

			public void SetQueryParams( int top, int above, int below )
			{
				queryParams = new CacheQueryParams( top, above, below );
			}

			protected class CacheQueryParams
			{
				public CacheQueryParams( int topUsers, int aboveUsers, int belowUsers )
				{
					m_topUsers = topUsers;
					m_aboveUsers = aboveUsers;
					m_belowUsers = belowUsers;
				}

				public int m_topUsers{ get; private set; }
				public int m_belowUsers{ get; private set; }
				public int m_aboveUsers{ get; private set; }
			}
		}

		private void SetCachedQueryParams( string cacheKey, int top, int above, int below )
		{
			// Throws KeyNotFoundException unless a definition was cached for this key first.
			m_cacheInfo[cacheKey].SetQueryParams( top, above, below );
		}

		private string GetCacheKey( string userID, string leaderboardName )
		{
			// For example, user "u1" and board "default_Monthly0" give "u1-default_Monthly0".
			return userID + "-" + leaderboardName;
		}

		private void AddScoreDataToCache( ScoreboardScoreData scoreData, string cacheKey )
		{
			m_cachedResponses[cacheKey] = scoreData;
			// Requires the m_cacheInfo entry created with the definition. The stored response then
			// stays fresh for that entry's interval from now.
			m_cacheInfo[cacheKey].ResetExpiry( m_time );
		}

		/// <summary>
		/// A hit needs a stored response, a cache entry, an expiry still in the future and
		/// identical query sizes. Any other case returns null, whether the data expired or was
		/// never fetched.
		/// </summary>
		private Leaderboard GetCachedLeaderboardData( LeaderboardConfig config, string cacheKey, int topUsers, int aboveUsers, int belowUsers )
		{
			// retrieve the response if you have one
			if (m_cachedResponses.ContainsKey(cacheKey) && m_cacheInfo.ContainsKey(cacheKey) && 
				(m_cacheInfo[cacheKey].expire > m_time.UnixSecondsSinceEpoch()) && m_cacheInfo[cacheKey].QueryParamsMatch(topUsers, aboveUsers, belowUsers ))
			{
				ScoreboardScoreData scoreData = m_cachedResponses[cacheKey];
				// Each hit builds a new Leaderboard from the stored data.
				Leaderboard leaderboard = new Leaderboard( scoreData, config, this );
				return leaderboard;
			}

			// expired data
			return null;
		}

		private ScoreboardDefinition GetScoreboardDefinition( LeaderboardConfig config, string cacheKey, string userID, double cacheDuration, int top, int above, int below)
		{
			// Reuses the definition stored for this key, so repeated reads send the same
			// definition; a new one is created only when no entry exists.
			ScoreboardDefinition scoreboardDefinition = GetCachedScoreboardDefinition( cacheKey );
			if( scoreboardDefinition == null )
			{
				scoreboardDefinition = CreateScoreboardDefinition( config, userID, DefaultCacheDuration, top,above,below );
			}
			return scoreboardDefinition;
		}

		private ScoreboardDefinition CreateScoreboardDefinition( LeaderboardConfig config, string userID, double cacheDuration, int top, int above, int below)
		{
			// get the leaderboard name (i.e. default_Monthly0)
			string leaderboardName = config.GetLeaderboardName();
			// This key matches the one callers build from the same user and config, so
			// CacheLeaderboard files the definition where GetScoreboardDefinition and
			// SetCachedQueryParams look for it.
			string cacheKey = GetCacheKey( userID, leaderboardName );
			
			// The definition carries the board name, the config's current period start and end,
			// and a server-side cleanup time from GetScoreboardExpiry.
			ScoreboardDefinition scoreboardDefinition = new ScoreboardDefinition( leaderboardName, config.GetCurrentStartTime(), config.GetCurrentEndTime(), GetScoreboardExpiry( config ) );
			// cache the definition
			CacheLeaderboard( cacheKey, scoreboardDefinition, cacheDuration, top, above, below);

			return scoreboardDefinition;
		}

		private ScoreboardDefinition GetCachedScoreboardDefinition( string cacheKey )
		{
			if (m_cacheInfo.ContainsKey(cacheKey))
			{
				return m_cacheInfo[cacheKey].definition;
			}
			return null;
		}
		
		protected DateTime GetScoreboardExpiry( LeaderboardConfig config )
		{
			DateTime endTime = config.GetCurrentEndTime();
			TimeSpan duration = endTime - config.GetCurrentStartTime();
			
			// readjusting scoreboard cleanup based on feedback from backend...
			// extend cleanup times for longer leaderboards
			double postEndCleanupOffset = Math.Max( 24, 125 * Math.Log10( duration.TotalHours ) + 24 );
			// Cleanup waits at least 24 hours past the end, or 125 times log10 of the period
			// length in hours plus 24 when that is larger. A 1-hour board gets 24 hours, a 24-hour
			// board about 125 × 1.38 + 24 ≈ 196.5 hours, and a 168-hour board about 302 hours.
			return endTime.AddHours( postEndCleanupOffset );
		}
	}
}
