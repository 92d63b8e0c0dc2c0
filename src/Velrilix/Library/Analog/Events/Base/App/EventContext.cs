/*
 * GameName and EnvironmentName list the allowed game and environment names. EventContext holds the
 * values that Analog.Send attaches to each event as its context. The constructor turns both enums
 * into strings, so the context stores plain text rather than enum values.
 */
using System;
using System.Collections.Generic;

namespace Velrilix.Library.Analog.Events.Base.App
{
	public enum GameName
	{
		bazingo,
		solitaire_wild
	}

	public enum EnvironmentName
	{
		staging,
		production
	}

	/// <summary>
	/// Who and what sends the events: game, environment, user, app version, test variant, session
	/// and time segment, and extra properties.
	/// </summary>
	[Serializable]
	public class EventContext
	{
		public string game;
		public string environment;
		public string userId;
		public string appVersion;
		public int variantId;
		public long clientSessionId;
		public long timeSegmentEpochTime;
		public long timeSegmentInterval;
		public Dictionary<string, string> properties;

		public EventContext(GameName game, EnvironmentName environment, string userId, string appVersion, int variantId, long clientSessionId, long timeSegmentEpochTime, long timeSegmentInterval, Dictionary<string, string> properties)
		{
			// ToString gives the member name: GameName.solitaire_wild becomes "solitaire_wild",
			// and EnvironmentName.staging becomes "staging".
			this.game = game.ToString();
			this.environment = environment.ToString();
			this.userId = userId;
			this.appVersion = appVersion;
			this.variantId = variantId;
			this.clientSessionId = clientSessionId;
			this.timeSegmentEpochTime = timeSegmentEpochTime;
			this.timeSegmentInterval = timeSegmentInterval;
			// The dictionary reference is stored as given, so later changes by the caller show up
			// in this context.
			this.properties = properties;
		}
	}
}
